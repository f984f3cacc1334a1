/*
 * The exception PipingSurfaceLine.Validate throws when an X coordinate decreases.
 */
using System;

namespace Quarovan.WTIPiping
{
    [Serializable]
    public class PipingSurfaceLineException : BaseException<PipingSurfaceLine>
    {
        public PipingSurfaceLineException(string message) : base(message) {}
    }
}
