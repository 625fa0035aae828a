/*
 * Declares a single-method contract that accepts text messages to be logged.
 */
namespace Core.Utils.Interfaces
{
    public interface ILogMessages
    {
        void LogMessage(string message);
    }
}
