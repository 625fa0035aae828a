using System;

namespace Core.Visualizers.SensorData
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    /// <summary>
    /// Progress as a count of completed steps out of a total.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public int Completed { get; private set; }

        public int Total { get; private set; }

        public ProgressEventArgs(int completed, int total)
        {
            Completed = completed;
            Total = total;
        }
    }
}
