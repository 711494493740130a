/*
 * ApplicationException subclass with no extra state, whose four constructors forward the message,
 * inner exception or serialization info directly to the base constructor without changing them.
 */
using System;
using System.Runtime.Serialization;

namespace BranoVex.Network.Buffer.Exception
{
    public class BufferUnderflowException : ApplicationException
    {

        public BufferUnderflowException()
        {
        }

        public BufferUnderflowException(string message) : base(message)
        {
        }

        public BufferUnderflowException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected BufferUnderflowException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
