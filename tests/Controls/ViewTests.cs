/*
 * Renders a two-colour camera image in the thumbnail view through a real OpenGL context and reads
 * the screen back to check that the image is not mirrored left to right. The view gets a
 * one-camera configuration whose stream index matches the index passed to NewImage. The shared
 * brightness shader is filled with neutral settings before the image arrives. The read-back pixels
 * are sampled on a 4-pixel grid, and the mean x of the red samples is compared with that of the
 * blue samples.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core.Models.Types;
using Core.Utils.OpenGL.DefaultShaders;
using Core.Utils.Types;
using Core.Views.ThumbnailView;
using Xunit;

namespace Tests.Controls
{
    public class ViewTests
    {
        /// <summary>
        /// One camera of 63 x 48 pixels (BGR, top row first, rows not padded): the left half blue,
        /// the right half red, so the screen shows where the image's left lies.
        /// </summary>
        private static LordeTec TwoColourImage()
        {
            var image = new LordeTec { Width = 63, Height = 48, Format = LordeTecFormat.Bgr, BytesPerChannel = 1, Stride = 63 * 3 };
            image.Data = new byte[63 * 48 * 3];
            for (int y = 0; y < 48; y++)
            {
                for (int x = 0; x < 63; x++)
                {
                    // In BGR, byte 0 of a pixel is blue and byte 2 is red. Columns 0 to 31 get
                    // blue and 32 to 62 get red, so the blue half is one column wider.
                    image.Data[(y * 63 + x) * 3 + (x < 32 ? 0 : 2)] = 255;
                }
            }
            return image;
        }

        private static CameraServerConfiguration OneCamera(int streamIndex)
        {
            var windows = new CameraWindowConfiguration();
            windows.CameraWindows.Add(new CameraWindow { StreamIndex = streamIndex });
            var config = new CameraServerConfiguration();
            config.CameraServers.Add(new CameraServer("Test") { CameraWindowConfiguration = windows });
            return config;
        }

        [Fact]
        public void ThumbnailViewRendersAnImageThroughARealGLContext()
        {
            using (var form = new Form { ClientSize = new Size(320, 240) })
            {
                var view = new ThumbnailView(null);
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();
                // The context exists only once the form has been shown and the queued messages
                // have run.
                Assert.NotNull(view.GraphicsContext);

                view.SetCameraServerConfiguration(OneCamera(3));
                // The main view fills the shared shader with neutral colour settings.
                foreach (var name in new[] { "red", "green", "blue", "hue", "saturation", "value", "colorMax", "generalMax", "brightness" })
                {
                    ShaderCollection.BrightnessShader.AddParameter(name, 1.0f);
                }
                ShaderCollection.BrightnessShader.AddParameter("colorMin", 0.0f);
                ShaderCollection.BrightnessShader.AddParameter("generalMin", 0.0f);
                // Index 3 matches the StreamIndex of the one camera window configured above.
                view.NewImage(3, TwoColourImage());

                // The screen comes back bottom row first, rows padded to four bytes.
                LordeTec screen = view.GetScreenBuffer();
                // Rounds a row of 3 bytes per pixel up to a multiple of 4: a width of 321 gives
                // 963, padded to 964, while a width of 320 gives 960 unchanged.
                int rowBytes = (screen.Width * 3 + 3) / 4 * 4;
                int red = 0, blue = 0, redX = 0, blueX = 0;
                for (int y = 0; y < screen.Height; y += 4)
                {
                    for (int x = 0; x < screen.Width; x += 4)
                    {
                        int i = y * rowBytes + x * 3;
                        // A red pixel has byte 2 high and byte 0 low. The bottom-up row order does
                        // not matter, since only x is compared.
                        if (screen.Data[i + 2] > 200 && screen.Data[i] < 50)
                        {
                            red++;
                            redX += x;
                        }
                        if (screen.Data[i] > 200 && screen.Data[i + 2] < 50)
                        {
                            blue++;
                            blueX += x;
                        }
                    }
                }
                Assert.True(red > 0 && blue > 0, "red " + red + ", blue " + blue);
                // Integer division gives the mean x of each colour; blue must lie left of red.
                Assert.True(blueX / blue < redX / red, "the image's left half is drawn on the left");
            }
        }
    }
}
