using System;
using System.Collections.Generic;

namespace Telviren.SystemSignals.Interfaces
{
    /// <summary>
    /// The timing summary of a recorded signal: its span, sample count and sample intervals.
    /// </summary>
    public interface ITelvirenSignal
    {
        string Id { get; set; }
        DateTime StartTime { get; }
        DateTime StopTime { get; }
        double Frequency { get; }
        int Samples { get; }
        TimeSpan AverageInterval { get; }
        TimeSpan MinInterval { get; }
        TimeSpan MaxInterval { get; }
    }

    /// <summary>
    /// A signal whose samples are of type T.
    /// </summary>
    public interface ITelvirenSignal<T> : ITelvirenSignal, IEnumerable<T>
    {
        T this[int index] { get; }
    }

    /// <summary>
    /// A recorded signal as grabbed and as indexed.
    /// </summary>
    public interface ITelvirenRecordedSignal
    {
        string Id { get; set; }
        ITelvirenSignal Grabbed { get; }
        ITelvirenSignal Indexed { get; }
    }
}
