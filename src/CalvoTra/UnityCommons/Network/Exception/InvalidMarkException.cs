using System;
using System.Runtime.Serialization;

namespace CalvoTra.UnityCommons.Network.Exception
{
    /// <summary>
    /// Unlike its siblings, this type lives in CalvoTra.UnityCommons.Network.Exception, so callers
    /// need that using directive.
    /// </summary>
    public class InvalidMarkException : ApplicationException
    {

        public InvalidMarkException()
        {
        }

        public InvalidMarkException(string message) : base(message)
        {
        }

        public InvalidMarkException(string message, System.Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor, needed so the exception can be rebuilt from
        /// SerializationInfo.
        /// </summary>
        protected InvalidMarkException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
