#region Using Directives

using System;

using Core.Utils.Types;

using Telviren.SystemSignals.Interfaces;

using System.Collections.Generic;
using System.Linq;
#endregion


namespace Telviren.SystemSignals.Common
{

    /// <summary>
    /// Abstract base class for signal. (strong typed)
    /// </summary>
    public abstract class BaseTelvirenSignal<T> : ITelvirenSignal<T>
    {

        /// <summary>
        /// The frequency
        /// </summary>
        private double _frequency;

        /// <summary>
        /// The valid signal
        /// </summary>
        private bool _validSignal;

        /// <summary>
        /// The _id
        /// </summary>
        private string _id;

        /// <summary>
        /// The _interval
        /// </summary>
        private List<TimeSpan> _interval;

        /// <summary>
        /// The _min interval
        /// </summary>
        private TimeSpan _minInterval;

        /// <summary>
        /// The _max interval
        /// </summary>
        private TimeSpan _maxInterval;

        /// <summary>
        /// The _avg interval
        /// </summary>
        private TimeSpan _avgInterval;


        /// <summary>
        /// The signal member
        /// </summary>
        private List<T> _signal;


        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTelvirenSignal{T}"/> class.
        /// </summary>
        /// <param name="signal">The signal.</param>
        public BaseTelvirenSignal(List<T> signal )
        {
            // A null or empty list never reaches Construct, so the statistics stay at their
            // defaults: zero intervals and frequency, MinValue times, and a null Interval list.
            _validSignal = false;
            _signal = signal;

            if (_signal != null && _signal.Count > 0)
            {
                Construct();
            }
        }

        /// <summary>
        /// Constructs this instance.
        /// </summary>
        public void Construct()
        {
            
            _validSignal = true;
            _interval = new List<TimeSpan>();
            
            try
            {
                // Intervals are taken between neighbours in list order, so n samples give n-1
                // intervals; unsorted samples produce negative intervals.
                for (int i = 1; i != _signal.Count; i++ )
                {
                    // Only the later sample is checked for null; a null earlier sample makes
                    // GetStamp throw, which the catch below swallows.
                    if (_signal[i] != null)
                      _interval.Add(GetStamp(_signal[i]).Subtract(GetStamp(_signal[i - 1])));
                }
            }
            catch (Exception ex)
            {
                // After an exception the list holds only the intervals collected so far and the
                // statistics below are computed from that part.
                Console.WriteLine(ex);
            }
            // With a single sample, or when the first pair fails, the interval list is empty and
            // the interval statistics keep their defaults.
            if (_interval.Count > 0)
            {
                _minInterval = _interval.Min();
                _maxInterval = _interval.Max();

                TimeSpan total = _interval.Aggregate(TimeSpan.Zero, (sum, value) => sum.Add(value));
                // Integer tick division truncates: intervals of 1 and 2 ticks average to 1 tick.
                _avgInterval = TimeSpan.FromTicks(total.Ticks / _interval.Count);
            }

            // Frequency divides the sample count, not the interval count, by the span: 11 samples
            // over 10 s give 1.1 Hz rather than 1.0. Equal first and last stamps give infinity.
            _frequency = _signal.Count / (StopTime - StartTime).TotalSeconds ;


            _validSignal = true;
        }


        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        
        /// <summary>
        /// Gets the time stamp of the specified sample.
        /// </summary>
        /// <param name="t">The sample.</param>
        /// <returns>The time stamp.</returns>
        protected abstract DateTime GetStamp(T t);

        /// <summary>
        /// Gets the first occured time stamp.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public DateTime StartTime
        {
            get
            {
                // The valid flag is set at the start of Construct, so these stamps are read from
                // the first and last list entries even while statistics are being built.
                if (_validSignal)
                { 
                    return GetStamp(_signal.First());
                }
                else
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the last occured time stamp.
        /// </summary>
        /// <value>
        /// The stop time.
        /// </value>
        public DateTime StopTime
        {
            get
            {
                if (_validSignal)
                { 
                    return GetStamp( _signal.Last());
                }
                else
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the length of the signal.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public TimeSpan Length
        {
            get
            {
                return StopTime - StartTime;
            }
        }


        public double Frequency
        {
            get { return _frequency; }
        }


        /// <summary>
        /// Gets the sample count.
        /// </summary>
        /// <value>
        /// The samples.
        /// </value>
        public int Samples
        {
            // Counts every list entry, including null samples that were skipped for intervals;
            // throws if the list passed in was null.
            get { return _signal.Count; }
        }


        /// <summary>
        /// Gets the interval list. Includes the time differences between
        /// all fetchet samples.
        /// </summary>
        /// <value>
        /// The interval.
        /// </value>
        public List<TimeSpan> Interval { get { return _interval; } }

        /// <summary>
        /// Gets the average interval.
        /// </summary>
        /// <value>
        /// The average interval.
        /// </value>
        public TimeSpan AverageInterval
        {
            get { return _avgInterval; }
        }

        /// <summary>
        /// Gets the minimum interval.
        /// </summary>
        /// <value>
        /// The minimum interval.
        /// </value>
        public TimeSpan MinInterval
        {
            get { return _minInterval; }
        }

        /// <summary>
        /// Gets the maximum interval.
        /// </summary>
        /// <value>
        /// The maximum interval.
        /// </value>
        public TimeSpan MaxInterval
        {
            get { return _maxInterval; }
        }


        public T this[int index]
        {
            get
            {
                return _signal[index];
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Collections.Generic.IEnumerator`1">IEnumerator&lt;T&gt;</see> that can be used to iterate through the collection.
        /// </returns>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return _signal.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="System.Collections.IEnumerator">IEnumerator</see> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _signal.GetEnumerator();
        }
    }


    /// <summary>
    /// Uses the stamp field of TelvirenObject, so any type derived from it can be summarized
    /// without its own stamp lookup.
    /// </summary>
    public class TelvirenSignal<T> : BaseTelvirenSignal<T>
        where T :  Core.Utils.Types.TelvirenObject
    {

        public TelvirenSignal(List<T> t) : base(t) { }

        protected override DateTime GetStamp(T t)
        {
            return t.stamp;
        }
    }


    /// <summary>
    /// The type parameter T is not used; the signal is always over SerializebleIndexEntry.
    /// </summary>
    public class IndexSignal<T> : BaseTelvirenSignal<Core.Utils.Types.SerializebleIndexEntry>
    {
        public IndexSignal(List<SerializebleIndexEntry> t) : base(t) { }

        protected override DateTime GetStamp(SerializebleIndexEntry t)
        {
            return t.stamp;
        }

    }

    public static class SignalGenerator
    {
        public static ITelvirenSignal Generate<T>(List<T> list)
        {
            // Dispatch is on the exact static type T, so derived types not listed here are
            // rejected with NotSupportedException even if they derive from a listed one.
            if (typeof(T) == typeof(SerializebleGPS))
                return new TelvirenSignal<SerializebleGPS>( list as List<SerializebleGPS>);
            else if (typeof(T) == typeof(SerializebleIndexEntry))
                return new IndexSignal<SerializebleIndexEntry>(list as List<SerializebleIndexEntry>);
            else if (typeof(T) == typeof(SerializableLadybugImage))
                return new TelvirenSignal<SerializableLadybugImage>( list as List<SerializableLadybugImage>);
            else if (typeof(T) == typeof(SerializebleImage))
                return new TelvirenSignal<SerializebleImage>(list as List<SerializebleImage>); 
            else if (typeof(T) == typeof(SerializebleGPSInfo))
                return new TelvirenSignal<SerializebleGPSInfo>(list as List<SerializebleGPSInfo>);
            else
                throw new NotSupportedException("Type is not supported");
        }
    }
}
