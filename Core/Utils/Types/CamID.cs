namespace Core.Utils.Types
{
    /// <summary>
    /// Names of the different camera IDs.
    /// Do not use padding because this enum is used over the application and IPC.
    /// </summary>
    public enum CamID
    {
        /// <summary>
        /// The explicit -1 keeps this value fixed when members are added, which matters because it
        /// crosses IPC.
        /// </summary>
        ArrayID = -1,
    }
}
