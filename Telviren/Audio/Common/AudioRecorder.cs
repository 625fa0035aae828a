/*
 * Captures microphone audio and hands it out in fixed-size blocks. Init prepares a WaveIn device
 * and finds its volume control, but recording only begins with Start. Each DataAvailable callback
 * copies its bytes into a write buffer. When that buffer fills, the write and read buffers swap
 * and NewBuffer receives the full one, with any overflow carried into the next block.
 * MicrophoneLevel reads or sets the volume through the mixer control found at setup.
 */
using System;
using NAudio.Wave;
using NAudio.Mixer;

namespace Telviren.Audio.Common
{
    public class AudioRecorder : IDisposable
    {
        /// <summary>
        /// Provides support at capturing audio from the microphone.
        /// </summary>
        private WaveIn _waveIn;
        private UnsignedMixerControl _volumeMixer;

        private int _sampleSize;
        private int _offset;
        private byte[] _bufferWrite;
        private byte[] _bufferRead;

        public delegate void AudioBuffer(byte[] audio);
        public event AudioBuffer NewBuffer;

        public AudioRecorder(WaveFormat format, int deviceNumber, int sampleSize)
        {
            Init(format,deviceNumber,sampleSize);
        }

        public AudioRecorder(int sampleRate, int channels, int deviceNumber, int sampleSize)
        {
            Init( new WaveFormat(sampleRate, channels), deviceNumber, sampleSize);
        }

        private void Init(WaveFormat format, int deviceNumber, int sampleSize)
        {
            // Any failure is written to the console and then rethrown, so no half-built recorder
            // is returned.
            try
            {
                // list currently available input audio devices
                for (int n = 0; n < WaveIn.DeviceCount; n++)
                {
                    var caps = WaveIn.GetCapabilities(n);
                    Console.WriteLine("Device {0}: {1}, {2} channels", n, caps.ProductName, caps.Channels);
                }

                Console.WriteLine("AudioRecorder was linked with " + deviceNumber.ToString());

                // The format and device number are set here, before Start, which opens the device
                // with them.
                _waveIn = new WaveIn();
                _waveIn.WaveFormat = format;
                _waveIn.DeviceNumber = deviceNumber;
                _sampleSize = sampleSize;

                _waveIn.DataAvailable += new EventHandler<WaveInEventArgs>(waveIn_DataAvailable);

                _offset = 0;

                ObtainVolumeControl();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error at AudioRecorder :: " + e);
                throw;
            }
        }

        private void waveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            // Fills a buffer as long as sample size requires
            if (_bufferWrite == null) {
                // sampleSize counts device callbacks per block, and the block is sized from the
                // first callback: 3200 bytes with sampleSize 5 gives two 16000-byte buffers.
                _bufferRead = new byte[e.BytesRecorded * _sampleSize];
                _bufferWrite = new byte[e.BytesRecorded * _sampleSize];
                Console.WriteLine("AudioRecorder First bytes recieved");
                Console.WriteLine("Audio Samples :: " + e.BytesRecorded);
                Console.WriteLine("Requested  :: {0} samples ", _sampleSize);
            }

            // count is capped at the space left, so a chunk that overruns the block is split
            // between this block and the next.
            int count = Math.Min(e.BytesRecorded, _bufferWrite.Length - _offset);
            Buffer.BlockCopy(e.Buffer, 0, _bufferWrite, _offset, count);
            _offset += count;

            if (_offset >= _bufferWrite.Length)
            {
                // Swap pointer :: Avoid memory issues
                byte[] swpTemp = _bufferWrite;
                _bufferWrite = _bufferRead;
                _bufferRead = swpTemp;

                // Any bytes past the buffer end are carried over to the start of the next buffer.
                _offset = e.BytesRecorded - count;
                // For example, with the offset at 15000 and a 3200-byte chunk, count is 1000 and
                // the block completes. The remaining 2200 bytes start the new block, leaving the
                // offset at 2200.
                Buffer.BlockCopy(e.Buffer, count, _bufferWrite, 0, _offset);

                // The array passed to NewBuffer becomes the write buffer again at the next swap.
                // Subscribers must copy it before the following block completes.
                if (NewBuffer != null) NewBuffer(_bufferRead);
            }
        }

        private void ObtainVolumeControl()
        {
            var mixerLine = _waveIn.GetMixerLine();

            // Obtain Microphone Volume control
            foreach (var control in mixerLine.Controls)
            {

                if (control.ControlType == MixerControlType.Volume)
                {
                    // Only the first volume control is taken. If it is not unsigned, the cast
                    // leaves no control and the level methods do nothing.
                    _volumeMixer = control as UnsignedMixerControl;
                    break;
                }
            }
        }

        public void MicrophoneLevel(double percLevel)
        {
            // Values outside 0 to 99 are ignored without error.
            if (percLevel < 0 || percLevel > 99)
                return;
            if (_volumeMixer != null)
                _volumeMixer.Percent = percLevel;
        }

        public double MicrophoneLevel()
        {
            try
            {
                // Returns 0 when no control was found or when reading it fails.
                if (_volumeMixer != null) return _volumeMixer.Percent;
            }
            catch (Exception ) {}
            return 0.0;
        }

        /// <summary>
        /// A failed start is written to the console and rethrown, as in Init; Stop swallows every
        /// exception.
        /// </summary>
        public void Start() 
        {
            try
            {
                _waveIn.StartRecording();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error at AudioRecorder :: " + e);
                throw;
            }
        }

        public void Stop()
        {
            try
            {
                _waveIn.StopRecording();
            }
            catch (Exception ) {}
        }

        public void Dispose()
        {
            Stop();
            _bufferRead = null;
            _bufferWrite = null;
            _waveIn.Dispose();
        }

        
    }
}
