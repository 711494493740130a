/*
 * Exception type derived from ApplicationException that adds no members of its own; its four
 * constructors hand an optional message, inner exception or serialization data unchanged to the
 * base class.
 */
using System;
using System.Runtime.Serialization;

namespace BranoVex.Network.Buffer.Exception
{
    public class BufferOverflowException : ApplicationException
    {

        public BufferOverflowException()
        {
        }

        public BufferOverflowException(string message) : base(message)
        {
        }

        public BufferOverflowException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected BufferOverflowException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
