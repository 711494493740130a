/*
 * ApplicationException subclass without members of its own; its four constructors pass the
 * message, inner exception or serialization info unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BranoVex.Network.Buffer.Exception
{
    public class ReadOnlyBufferException : ApplicationException
    {

        public ReadOnlyBufferException()
        {
        }

        public ReadOnlyBufferException(string message) : base(message)
        {
        }

        public ReadOnlyBufferException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected ReadOnlyBufferException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
