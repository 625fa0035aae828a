using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Core.Models.Types;
using Core.Utils.Types;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Core.Utils
{
    /// <summary>
    /// Helpers shared by the recording readers and the dialogs: device names, image conversion
    /// and the recording file dialogs.
    /// </summary>
    public static class GenericFunctions
    {
        /// <summary>
        /// Device (stream file) name of a Ladybug camera in a recording.
        /// </summary>
        public const string LADY_BUG = "LadyBug";

        /// <summary>
        /// Camera devices are named "cam" followed by their number, or "LadyBug"; GPS, RawGPS and
        /// other sensors are not cameras.
        /// </summary>
        public static bool DeviceIsCamera(string device)
        {
            return device != null && (device.StartsWith("cam") || device == LADY_BUG);
        }

        /// <summary>
        /// Copies a decoded image (gray, three or four channels, 8 or 16 bits per channel) into a
        /// new bitmap; 16 bit channels keep their high byte. Returns null for a null image.
        /// </summary>
        public static Bitmap LordeTec2Bitmap(LordeTec image)
        {
            if (image == null)
                return null;

            int channels = image.Format == LordeTecFormat.Gray ? 1 : ((int)image.Format & 0x1000) != 0 ? 4 : 3;
            int bytesPerChannel = System.Math.Max(1, image.BytesPerChannel);
            int stride = image.Stride > 0 ? image.Stride : image.Width * channels * bytesPerChannel;
            byte[] source = image.Data;
            if (source == null)
            {
                source = new byte[stride * image.Height];
                Marshal.Copy(image.DataPtr, source, 0, source.Length);
            }

            // The low bit of the format marks red-first order.
            bool redFirst = ((int)image.Format & 1) == 1;
            var bitmap = new Bitmap(image.Width, image.Height, channels == 4 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            int outChannels = channels == 4 ? 4 : 3;
            var row = new byte[data.Stride];
            int high = bytesPerChannel - 1;
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int s = y * stride + x * channels * bytesPerChannel;
                    int d = x * outChannels;
                    for (int c = 0; c < outChannels; c++)
                    {
                        int sc = channels == 1 ? 0 : (redFirst && c < 3 ? 2 - c : c);
                        row[d + c] = channels == 1 && c == 3 ? (byte)255 : source[s + sc * bytesPerChannel + high];
                    }
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// Asks for a recording or setup file. Returns false when the dialog is cancelled.
        /// </summary>
        public static bool OpenTelvirenFile(out string filename)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "Telviren files (*.hrs;*.hif;*.hsf;*.idx;*.dat;*.pgr;*.mdb;*.xml)|*.hrs;*.hif;*.hsf;*.idx;*.dat;*.pgr;*.mdb;*.xml|All files (*.*)|*.*";
                bool ok = dialog.ShowDialog() == DialogResult.OK;
                filename = ok ? dialog.FileName : String.Empty;
                return ok;
            }
        }

        /// <summary>
        /// Asks where to save a setup file and saves the configuration there. Returns the file
        /// name, or an empty string when the dialog is cancelled.
        /// </summary>
        public static string SaveSetupFile(CameraServerConfiguration config)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "Setup files (*.hsf)|*.hsf";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return String.Empty;
                CameraServerConfiguration.Save(config, Path.GetDirectoryName(dialog.FileName), Path.GetFileName(dialog.FileName));
                return dialog.FileName;
            }
        }
    }
}
