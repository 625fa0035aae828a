/*
 * Runs a command text and reports the outcome as a status.
 */
namespace Telviren.DataHandling.Interfaces
{
    public interface IExecutable
    {
        DataHandleResult Execute(string cmd);
    }
}
