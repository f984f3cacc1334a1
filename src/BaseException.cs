using System;

namespace Quarovan.WTIPiping
{
    /// <summary>
    /// Wrapper base class used to create exception types that contain information about the object that has thrown the exception.
    /// </summary>
    /// <typeparam name="T">Type of the object that has thrown the exception.</typeparam>
    [Serializable]
    public class BaseException<T> : Exception
    {
        public BaseException() {}

        /// <summary>
        /// The name of T is appended on a new line, e.g. "msg" + newline + "Exception of type
        /// HeaveCalculator". The parameterless constructor appends nothing.
        /// </summary>
        public BaseException(string message)
            : base(message + Environment.NewLine + string.Format("Exception of type {0}", typeof(T).Name)) {}

        public BaseException(string message, Exception inner)
            : base(message + Environment.NewLine + string.Format("Exception of type {0}", typeof(T).Name), inner) {}
    }
}
