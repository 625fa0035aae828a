/*
 * Builds camera-window configurations and the grayscale alpha masks used to blend their edges. One
 * builder reads a base configuration from an embedded XML resource and resets each window's mesh
 * against the file's global yaw. Another builds an eight-window layout in code, and all eight
 * windows share one mask loaded from an embedded bitmap. Masks come either from an embedded image
 * or from a generated border ramp. Every method is static, and no state is kept between calls.
 */
using Core.Models.Types;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace Core.Models.CameraWindow
{
    public class CameraConfigurationFactory
    {
        public static CameraWindowConfiguration CreateArecontConfiguration()
        {
            CameraWindowConfiguration config = null;
            string resourceName = "Core.Models.CameraWindow.Arecont.BaseArecont.hsf";
            Assembly assembly = Assembly.GetAssembly(typeof(CameraConfigurationFactory));
            // The resource name is checked up front, so a missing resource gives a
            // FileNotFoundException instead of a null stream reaching the serializer.
            if (assembly == null || !assembly.GetManifestResourceNames().Contains(resourceName))
                throw new FileNotFoundException();

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CameraWindowConfiguration));
                config = serializer.Deserialize(stream) as CameraWindowConfiguration;
            }

            // Runs after deserialization so each window is reset against the GlobalYaw value read
            // from the same file.
            foreach (Types.CameraWindow cw in config.CameraWindows)
            {
                cw.ResetMesh(config.GlobalYaw);
            }

            return config;
        }

        /// <summary>
        /// Returns true when no server configuration is given; otherwise it is true only if some
        /// window on some server already uses the stream index.
        /// </summary>
        private static bool CameraExists(CameraServerConfiguration cameraServerConfig, int streamIndex)
        {
            if (cameraServerConfig != null)
            {
                foreach (Types.CameraServer cs in cameraServerConfig.CameraServers)
                {
                    foreach (Types.CameraWindow cw in cs.CameraWindowConfiguration.CameraWindows)
                    {
                        if (cw.StreamIndex == streamIndex)
                            return true;
                    }
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        public static Emgu.CV.Image<Gray, byte> CreateAlphaMask(string resourceName)
        {
            Assembly assembly = Assembly.GetAssembly(typeof(CameraWindowConfiguration));
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                // The bitmap and the colour image are intermediates and are disposed here; the
                // caller owns the returned grayscale image.
                System.Drawing.Bitmap bmp = System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
                Emgu.CV.Image<Bgr, byte> img = new Emgu.CV.Image<Bgr, byte>(bmp);
                Emgu.CV.Image<Gray, byte> alphaMask = img.Convert<Gray, byte>();
                img.Dispose();
                bmp.Dispose();
                // The leading underscore marks Emgu's in-place variant, so the mask itself is
                // flipped top to bottom.
                alphaMask._Flip(FLIP.VERTICAL);

                return alphaMask;
            }
        }

        /// <summary>
        /// Starts fully opaque and darkens a band of blendWidthPixels along each edge with a linear
        /// ramp. With a width of 4, the outermost row gets 0 and the next three get 63.75, 127.5
        /// and 191.25. A width of 0 leaves the whole image at 255.
        /// </summary>
        public static Emgu.CV.Image<Gray, byte> CreateAlphaMask(System.Drawing.Size sz, int blendWidthPixels)
        {
            Emgu.CV.Image<Gray, byte> img = new Emgu.CV.Image<Gray, byte>(sz.Width, sz.Height, new Gray(255));
            for (int i = 0; i < blendWidthPixels; i++)
            {
                for (int j = 0; j < img.Width; j++)
                {
                    // Math.Min keeps the lower of the old and new values, so corners and
                    // overlapping bands end up with the darker of the two ramps.
                    img[i, j] = new Gray(Math.Min(255d * i / blendWidthPixels, img[i, j].Intensity));
                    img[img.Height - 1 - i, j] = new Gray(Math.Min(255d * i / blendWidthPixels, img[img.Height - 1 - i, j].Intensity));
                }
            }

            // The column pass runs after the row pass; its Min against the row values is what
            // gives the corners their combined falloff.
            for (int i = 0; i < img.Height; i++)
            {
                for (int j = 0; j < blendWidthPixels; j++)
                {
                    img[i, j] = new Gray(Math.Min(255d * j / blendWidthPixels, img[i, j].Intensity));
                    img[i, img.Width - 1 - j] = new Gray(Math.Min(255d * j / blendWidthPixels, img[i, img.Width - 1 - j].Intensity));
                }
            }

            return img;
        }

        public static CameraWindowConfiguration Create8ViewConfiguration()
        {
            CameraWindowConfiguration config = new CameraWindowConfiguration();
            config.Name = "8 view surround";
            config.Description = "2 x 4 surround view setup";

            List<Types.CameraWindow> cameraWindows = new List<Types.CameraWindow>();

            Emgu.CV.Image<Gray, byte> alphaMask = CreateAlphaMask("Core.Models.Core.Models.Types.CameraWindow.Default.nomask.bmp");

            for (int i = 0; i < 4; i++)
            {
                // The fifth argument starts at 180 and steps by 50, giving 180, 230, 280 and 330
                // for the four right windows.
                Types.CameraWindow cw = Types.CameraWindow.CreateSpherical(
                    20, 20, 39, 30,
                    0 + 180 + i * 50, 0, 0,
                    60, 45,
                    0, 0,
                    false, false,
                    0, 0, 0, 0);

                cw.ID = "Right Camera " + i.ToString();
                cw.Mask = alphaMask;

                // Inserting at index 0 reverses the order, so the finished list runs Left 3, Left
                // 2, Left 1, Left 0, then Right 3 down to Right 0.
                cameraWindows.Insert(0, cw);
            }

            for (int i = 0; i < 4; i++)
            {
                Types.CameraWindow cw = Types.CameraWindow.CreateSpherical(
                    20, 20, 39, 30,
                    (0 + i * 50), 0, 0,
                    60, 45,
                    0, 0,
                    false, false,
                    0, 0, 0, 0);

                cw.ID = "Left Camera " + i.ToString();
                // All eight windows reference the same mask instance rather than separate copies.
                cw.Mask = alphaMask;

                cameraWindows.Insert(0, cw);
            }

            config.CameraWindows = cameraWindows;
            return config;
        }
    }
}
