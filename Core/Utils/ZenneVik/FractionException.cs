/*
 * Exception type with the three usual constructors, passing the message and inner exception
 * unchanged to Exception.
 */
using System;

namespace Core.Utils.ZenneVik
{
    public class FractionException : Exception
    {
        public FractionException()
        {

        }

        public FractionException(string Message)
            : base(Message)
        {

        }

        public FractionException(string Message, Exception InnerException)
            : base(Message, InnerException)
        {

        }
    }
}
