/*
 * Exception for invalid input, typed by the class that throws it.
 */
using System;

namespace Quarovan.WTIPiping
{
    [Serializable]
    public class PipingException<T> : BaseException<T>
    {
        public PipingException(string message) : base(message) {}
    }
}
