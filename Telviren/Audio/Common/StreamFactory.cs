/*
 * Normalizes audio into a common form. A stream is converted to PCM if it is encoded otherwise,
 * then to 16 bits per sample if needed, and finally wrapped in WaveChannel32, which yields 32-bit
 * floating-point samples. One overload takes an existing stream; the other opens a .wav file by
 * name.
 */
using NAudio.Wave;
using System;
using System.Text;

namespace Telviren.Audio.Common
{
    public static class StreamFactory
    {
        /// <summary>
        /// Adapts any (Wave)Stream into RAW or WAV
        /// </summary>

        public static WaveStream CreateInputStream(WaveStream input)
        {
            if (input.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
            {
                input = WaveFormatConversionStream.CreatePcmStream(input);
                // The block-align reduction stream lets reads of any length be served from the
                // converted stream, which otherwise works in whole blocks.
                input = new BlockAlignReductionStream(input);
            }
            if (input.WaveFormat.BitsPerSample != 16)
            {
                var format = new WaveFormat(input.WaveFormat.SampleRate,
                        16, input.WaveFormat.Channels);
                input = new WaveFormatConversionStream(format, input);
            }
            return new WaveChannel32(input);
        }

        public static WaveStream CreateInputStream(string name)
        {
            WaveChannel32 inputStream;
            // Only names ending in lower-case .wav are accepted; any other name throws
            // InvalidOperationException before a file is opened.
            if (name.EndsWith(".wav"))
            {
                WaveStream readerStream = new WaveFileReader(name);
                if (readerStream.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                {
                    readerStream = WaveFormatConversionStream.CreatePcmStream(readerStream);
                    readerStream = new BlockAlignReductionStream(readerStream);
                }
                if (readerStream.WaveFormat.BitsPerSample != 16)
                {
                    var format = new WaveFormat(readerStream.WaveFormat.SampleRate,
                            16, readerStream.WaveFormat.Channels);
                    readerStream = new WaveFormatConversionStream(format, readerStream);
                }
                inputStream = new WaveChannel32(readerStream);
            }
            else
                throw new InvalidOperationException("Invalid extension");

            return inputStream;
        }
    }
}
