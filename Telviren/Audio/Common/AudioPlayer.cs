/*
 * Plays audio either from a file or from chunks of bytes pushed in as they arrive. Each
 * constructor picks the WaveOut callback style and may store a source format, then Init creates
 * the output device. Streamed chunks go into one BufferedWaveProvider, which is created and bound
 * to the device on the first AddToBuffer call. Playback pauses when less than a second is buffered
 * and resumes past three seconds. PlayFile instead binds a converted file stream to the same
 * device.
 */
using System;
using NAudio.Wave;
using System.IO;

namespace Telviren.Audio.Common
{
    public class AudioPlayer : IDisposable
    {
        /// <summary>
        /// Provides support at reproducing a buffer from a stream of bytes
        /// </summary>

        private IWavePlayer _waveout;
        private WaveFormat _source;

        BufferedWaveProvider _buffWavProv;
        bool _useFunctionCallback;
        float _audioLevel;

        public AudioPlayer(bool isInsideForm)
        {
            // Outside a form there is no window message loop, so WaveOut is given a function
            // callback instead of its default window callback.
            _useFunctionCallback = !isInsideForm;
            Init();
        }

        public AudioPlayer(int sampleRate, int channels, bool isInsideForm)
        {
            _useFunctionCallback = !isInsideForm;
            _source = new WaveFormat(sampleRate, channels);
            Init();
        }

        public AudioPlayer(WaveFormat source, bool isInsideForm)
        {
            _useFunctionCallback = !isInsideForm;
            _source = source;
            Init();
        }

        private void Init()
        {
            if (_useFunctionCallback)
                _waveout = new WaveOut(WaveCallbackInfo.FunctionCallback());
            else
                _waveout = new WaveOut();
        }

        /// <summary>
        /// Add into buffer
        /// May be used as PositionChange if user has a buffering tool
        /// </summary>
        public void AddToBuffer(byte[] data) 
        {
            WaveStream target;

            target = new RawSourceWaveStream(new MemoryStream(data), _source);

            // The raw bytes are read in the format given to the constructor, converted through
            // StreamFactory and read out whole. The buffer therefore holds the converted format
            // rather than the input one.
            WaveStream _strCapSrcS = StreamFactory.CreateInputStream(target);
            byte[] _outData = new byte[_strCapSrcS.Length];
            _strCapSrcS.Read(_outData, 0, _outData.Length);

            _strCapSrcS.Close();
            target.Close();

            
            // Whichever call creates the provider fixes its format, so every later chunk must
            // match it. Discarding on overflow drops bytes rather than failing when the buffer is
            // full.
            if (_buffWavProv == null) 
            {
                _buffWavProv = new BufferedWaveProvider(_strCapSrcS.WaveFormat);
                _buffWavProv.DiscardOnBufferOverflow = true;
                _waveout.Init(_buffWavProv);
            }

            _buffWavProv.AddSamples(_outData, 0, _outData.Length);

            // Seconds is the whole-seconds part of the buffered time. The gap between 1 and 3
            // keeps playback from toggling on every chunk; for example, 2 seconds buffered leaves
            // the state unchanged.
            if (_buffWavProv.BufferedDuration.Seconds < 1)
                Pause();

            if (_buffWavProv.BufferedDuration.Seconds > 3 && _waveout.PlaybackState != PlaybackState.Playing)
                Play();

            

        }

        public void AddToBuffer(byte[] data, int offset, int length)
        {
            if (_buffWavProv == null)
            {
                // Bytes added here are not converted, so they must already be in the constructor's
                // format.
                _buffWavProv = new BufferedWaveProvider(_source);
                _buffWavProv.DiscardOnBufferOverflow = true;
                _waveout.Init(_buffWavProv);
            }

            if (_buffWavProv.BufferedDuration.Seconds < 1)
                Pause();

            _buffWavProv.AddSamples(data, offset, length);

            if (_buffWavProv.BufferedDuration.Seconds < 1)
                Pause();

            if (_buffWavProv.BufferedDuration.Seconds > 3 && _waveout.PlaybackState != PlaybackState.Playing)
                Play();



        }

        public void PlayFile(string filename)
        {
           try
            {
                WaveStream _strCSS = StreamFactory.CreateInputStream(filename);
                Init(_strCSS);
                Play();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error  @Telviren.Audio.Common.Player::PlayFile"); 
                Console.WriteLine("Details: " + e.Message); 
            }
        }

        public void Init(IWaveProvider iprovider)
        {
            try
            {
                _waveout.Init(iprovider);
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        public void Play()
        {
            // The state check turns a repeated call into a no-op, and Stop and Pause do the same.
            if (_waveout != null && _waveout.PlaybackState != PlaybackState.Playing)
                _waveout.Play();
        }

        public void Stop()
        {
            if (_waveout != null && _waveout.PlaybackState != PlaybackState.Stopped)
                _waveout.Stop();
        }

        public void Pause() 
        {
            if (_waveout != null && _waveout.PlaybackState != PlaybackState.Paused)
                _waveout.Pause(); 
        }

        public void Dispose()
        {
            Stop();
            if (_waveout != null)
                _waveout.Dispose();

            _buffWavProv = null;
        }
    }
}
