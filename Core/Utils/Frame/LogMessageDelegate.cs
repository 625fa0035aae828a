namespace Core.Utils.Frame
{
    /// <summary>
    /// Carries one line of progress text from the mapping server client.
    /// </summary>
    public delegate void LogMessageDelegate(string message);
}
