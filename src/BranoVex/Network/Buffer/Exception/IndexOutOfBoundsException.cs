/*
 * Exception derived from ApplicationException that carries nothing extra: the four constructors
 * simply forward an optional message, an inner exception or serialization data to the base.
 */
using System;
using System.Runtime.Serialization;

namespace BranoVex.Network.Buffer.Exception
{
    public class IndexOutOfBoundsException : ApplicationException
    {

        public IndexOutOfBoundsException()
        {
        }

        public IndexOutOfBoundsException(string message) : base(message)
        {
        }

        public IndexOutOfBoundsException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected IndexOutOfBoundsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
