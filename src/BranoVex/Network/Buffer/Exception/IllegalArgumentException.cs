/*
 * Member-less ApplicationException subclass; each of its four constructors passes its message,
 * inner exception or serialization data straight through to the matching base class constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BranoVex.Network.Buffer.Exception
{
    public class IllegalArgumentException : ApplicationException
    {

        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }

        public IllegalArgumentException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected IllegalArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
