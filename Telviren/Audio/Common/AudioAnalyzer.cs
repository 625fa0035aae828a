/*
 * Tracks the loudness of 16-bit audio buffers: when AnalyzePeaks is set, Read finds each buffer's
 * highest sample and raises NewPeak with it. It keeps the latest values in a queue bounded by the
 * capacity, and CurrentPeakLevel reports the newest entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telviren.Audio.Common
{
	public class AudioAnalyzer
	{
		public delegate void Peak(float peak);
		public event Peak NewPeak;

		private Queue<float> _peaks;
		private int _capacity;
			 
		public int Capacity { get { return _capacity; } }
		public bool AnalyzePeaks { get; set; }
		

		public AudioAnalyzer(int capacity)
		{
			_capacity = capacity;
			_peaks = new Queue<float>(_capacity);
		}

		/// <summary>
		/// Returns the newest retained peak.
		/// </summary>
		public float CurrentPeakLevel()
		{
			// returns the current level

			if (_peaks.Count > 0) return _peaks.Last();
			return 0;
		}

		public void Read(byte[] buffer)
		{
            if (AnalyzePeaks)
            {
                float maxAbsPeak = 0.0f;
                for (int index = 0; index != buffer.Length; index += 2)
                {
                    // Samples are two bytes, low byte first; bytes 0x00 then 0x40 give 16384,
                    // which scales to 0.5. The maximum starts at zero, so a buffer holding only
                    // negative samples records 0.
                    short buf = (short)((buffer[index + 1] << 8) | buffer[index]);
                    float peak = buf / 32768f;
                    if (peak > maxAbsPeak)  // retain the max
                  
                        maxAbsPeak = peak;

                }

                if (_peaks.Count == _capacity) _peaks.Dequeue();
                if (NewPeak != null) NewPeak(maxAbsPeak);
                _peaks.Enqueue(maxAbsPeak);
            }
		}
	}
}
