/*
 * Carries the recording directory that snapshot cells search for image files during expansion.
 */
namespace Core.Layers.IO.Writers.Excel
{
    internal class ExpandOptions
    {
        public string RecordingPath { get; private set; }

        public ExpandOptions(string recordingPath)
        {
            RecordingPath = recordingPath;
        }
    }
}
