/*
 * Exception for a bad schema whose ToString returns only the message passed to its constructor.
 */
using System;

namespace Core.Layers.Types.Exceptions
{
    public class InvalidSchemaException : Exception
    {
        private string _message;

        public InvalidSchemaException(string message)
        {
            _message = message;
        }

        public override string ToString()
        {
            return _message;
        }
    }
}
