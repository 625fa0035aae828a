namespace Core.Storage.Reader
{
    /// <summary>
    /// Plays the frames that a frames.xml describes, such as a merged recording's: every image row
    /// names a recording stream, in a folder of its own or in the frames' folder, and the offset of
    /// its image there, which the recording's file reader reads.
    /// </summary>
    public class FramesImageDirectoryReader : StorageReader
    {
    }
}
