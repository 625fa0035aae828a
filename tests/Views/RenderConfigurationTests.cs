/*
 * Checks how RenderConfiguration turns a saved camera server configuration into per-camera quads
 * and blend masks, and how several configurations merge into one. Load writes a fixed XML document
 * to a temp file, parses it with CreateFromFile and then deletes the file, so parsing must finish
 * inside the try. Quads and mask textures are keyed by each window's StreamIndex.
 * HandleCameraServerConfiguration needs a current GL context because it makes textures.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Models.Types;
using Core.Utils.Configuration;
using OpenTK;
using Xunit;

namespace Tests.Views
{
    public class RenderConfigurationTests
    {
        /// <summary>
        /// Four vertices of a 2 × 2 quad at Z 1, listed top left, top right, bottom right, bottom
        /// left, with S and T spanning 0 to 1.
        /// </summary>
        private const string Vertices =
            "<Mesh><Vertex><X>-1</X><Y>1</Y><Z>1</Z><S>0</S><T>0</T></Vertex><Vertex><X>1</X><Y>1</Y><Z>1</Z><S>1</S><T>0</T></Vertex>" +
            "<Vertex><X>1</X><Y>-1</Y><Z>1</Z><S>1</S><T>1</T></Vertex><Vertex><X>-1</X><Y>-1</Y><Z>1</Z><S>0</S><T>1</T></Vertex></Mesh>";

        /// <summary>
        /// A camera server configuration as the viewer saves it: one server with two camera
        /// windows, the first with crop and blend settings, the second without.
        /// </summary>
        private static CameraServerConfiguration Load(string name)
        {
            string path = Path.GetTempFileName();
            try
            {
                // The name is concatenated in without escaping, so callers pass plain text; the
                // second window sets only StreamIndex and BlendLeft.
                File.WriteAllText(path,
                    "<?xml version=\"1.0\"?><CameraServerConfiguration><Name>" + name + "</Name><Description>rig</Description><CameraServers>" +
                    "<CameraServer><Type>GigE</Type><CameraWindowConfiguration><CameraWindows>" +
                    "<CameraWindow>" + Vertices + "<StreamIndex>1</StreamIndex><MeshYaw>30</MeshYaw><MaskIntensity>0.5</MaskIntensity>" +
                    "<CropLeft>10</CropLeft><CropRight>0</CropRight><CropUp>0</CropUp><CropDown>0</CropDown>" +
                    "<BlendLeft>5</BlendLeft><BlendRight>0</BlendRight><BlendUp>0</BlendUp><BlendDown>0</BlendDown></CameraWindow>" +
                    "<CameraWindow>" + Vertices + "<StreamIndex>2</StreamIndex><BlendLeft>40</BlendLeft></CameraWindow>" +
                    "</CameraWindows></CameraWindowConfiguration></CameraServer></CameraServers></CameraServerConfiguration>");
                return CameraServerConfiguration.CreateFromFile(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ConfigurationFileGivesQuadsAndMasksPerCamera()
        {
            var render = new RenderConfiguration();
            render.AddCameraServerConfiguration(Load("front"));
            // The masks become textures, so a GL context is current, as in the GL view that
            // holds the configuration.
            using (var form = new Form { ClientSize = new Size(64, 64) })
            using (var gl = new GLControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(gl);
                form.Show();
                // MakeCurrent comes before handling. The using blocks dispose the form and context
                // afterwards, and the asserts only read data already built.
                gl.MakeCurrent();
                render.HandleCameraServerConfiguration();
            }

            Assert.True(render.ConfigurationLoaded);
            // Stream 1 has exactly one quad, and its vertices keep the order they have in the
            // file.
            var quad = render.CamIdQuads[1].Single();
            Assert.Equal(new float[] { -1, 1, 1, -1 }, quad.Vertices.Select(v => v.X).ToArray());
            Assert.Equal(new float[] { 0, 0, 1, 1 }, quad.Vertices.Select(v => v.T).ToArray());
            Assert.Single(render.CamIdQuads[2]);

            var windows = render.CameraServerConfiguration.CameraServers[0].CameraWindowConfiguration.CameraWindows;
            // Unset drawing orders follow the stream index.
            Assert.Equal(new[] { 1, 2 }, windows.Select(w => w.DrawingOrder).ToArray());
            // 10% of 256 columns cropped, then a 5% ramp up to half intensity.
            var mask = windows[0].Mask;
            // 10% of 256 is 25.6 columns, so columns up to 25 are black; a ramp of 12.8 columns
            // follows.
            Assert.Equal(0, mask[100, 24].Intensity);
            Assert.Equal(0, mask[100, 25].Intensity);
            // Column 31 lies near the middle of the ramp, so it is about half of the half
            // intensity: 127.5 / 2 ≈ 64.
            Assert.InRange(mask[100, 31].Intensity, 63, 64);
            // Past the ramp the mask is flat at MaskIntensity 0.5 × 255 = 127.5.
            Assert.InRange(mask[100, 200].Intensity, 127, 128);
            // Half a set of blend values counts as none: the mask is flat.
            Assert.Equal(0.0, windows[1].BlendLeft);
            // With no crop and no blend, the second mask stays at the full 255.
            Assert.Equal(255, windows[1].Mask[0, 0].Intensity);
            Assert.Equal(new Size(256, 256), render.CamIdMaskTextures[1].Size);
            // There is one mask texture per stream index.
            Assert.Equal(new[] { 1, 2 }, render.CamIdMaskTextures.Keys.OrderBy(k => k).ToArray());
        }

        [Fact]
        public void LaterConfigurationsAreAddedToTheFirst()
        {
            var render = new RenderConfiguration();
            // Both null and a configuration without servers are ignored, so the first real one
            // becomes the base.
            render.AddCameraServerConfiguration(null);
            render.AddCameraServerConfiguration(new CameraServerConfiguration());
            Assert.Null(render.CameraServerConfiguration);

            render.AddCameraServerConfiguration(Load("front"));
            render.AddCameraServerConfiguration(Load("back"));

            // Each later name is joined to the base with " + ", and its servers are appended, one
            // per loaded file.
            Assert.Equal("front + back", render.CameraServerConfiguration.Name);
            Assert.Equal("rig &amp; rig", render.CameraServerConfiguration.Description);
            Assert.Equal(2, render.CameraServerConfiguration.CameraServers.Count);
        }
    }
}
