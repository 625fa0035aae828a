namespace Telviren.SDK.Interfaces.Messages.Events
{
    /// <summary>
    /// An event marked during recording, such as a button press.
    /// </summary>
    public interface IGenericEvent
    {
        string Type { get; }

        string Id { get; }
    }
}
