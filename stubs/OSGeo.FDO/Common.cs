// Stand-in for OSGeo FDO: the framework's own exception type.
namespace OSGeo.FDO.Common
{
    /// <summary>
    /// The exception FDO throws for failed connections, commands and parses.
    /// </summary>
    public class Exception : System.Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public Exception(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message and the exception that caused it.
        /// </summary>
        public Exception(string message, System.Exception cause)
            : base(message, cause)
        {
        }
    }
}
