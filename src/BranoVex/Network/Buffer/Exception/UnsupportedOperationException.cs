/*
 * Exception type deriving from ApplicationException that defines no fields or logic; its four
 * constructors only forward an optional message, inner exception or serialization data to the base
 * class.
 */
using System;
using System.Runtime.Serialization;

namespace BranoVex.Network.Buffer.Exception
{
    public class UnsupportedOperationException : ApplicationException
    {

        public UnsupportedOperationException()
        {
        }

        public UnsupportedOperationException(string message) : base(message)
        {
        }

        public UnsupportedOperationException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected UnsupportedOperationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
