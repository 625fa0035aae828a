/*
 * Checks the camera configuration model: saving and reading back a camera server configuration
 * file, reading a legacy mesh layout, the undo history of configuration snapshots, mesh generation
 * for a camera window, importing and exporting an ASC mesh, and GeneralMatrix arithmetic. Each
 * test runs in a fresh temporary folder that the constructor creates and Dispose deletes with its
 * contents. CreateConfiguration builds the shared sample: one Ladybug camera server with two
 * spherical camera windows, each with an intrinsic matrix and an alpha mask.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Core.Models;
using Core.Models.CameraWindow;
using Core.Models.Types;
using Core.Utils.Types;
using GeneralMatrix = Telviren.SDK.Data.Types.GeneralMatrix;
using Xunit;

namespace Tests.Imaging
{
    public class CameraModelTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form makes the folder name unique for each test, since xUnit builds a new
        /// instance per test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "imaging-" + Guid.NewGuid().ToString("N"));

        public CameraModelTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static CameraServerConfiguration CreateConfiguration()
        {
            var windows = new CameraWindowConfiguration { Name = "two cameras", GlobalYaw = 10 };
            for (int i = 0; i < 2; i++)
            {
                // Window i gets 90 * i in the argument that the read-back test finds as MeshYaw,
                // so window 1 has 90; the configuration's GlobalYaw of 10 is passed along as well.
                CameraWindow window = CameraWindow.CreateSpherical(20, 20, 4, 4, 90 * i, 0, 0, 60, 45, 0, 0, false, false, windows.GlobalYaw, 0, 0, 0);
                window.ID = "Camera " + i;
                window.StreamIndex = i + 1;
                // The nine values fill a 3 by 3 matrix column by column: column 2 is 320, 240, 1,
                // so element (0, 2) is 320 and element (1, 1) is 810.
                window.IntrinsicMatrix = new GeneralMatrix(new double[] { 800, 0, 0, 0, 810, 0, 320, 240, 1 }, 3);
                window.Mask = CameraConfigurationFactory.CreateAlphaMask(new Size(8, 6), 2);
                windows.CameraWindows.Add(window);
            }
            var config = new CameraServerConfiguration { Name = "setup" };
            config.CameraServers.Add(new CameraServer("Ladybug") { CameraWindowConfiguration = windows });
            return config;
        }

        [Fact]
        public void CameraServerConfigurationIsSavedAndReadBack()
        {
            CameraServerConfiguration config = CreateConfiguration();

            // Saving twice to the same name leaves a setup.hsf.original next to the file, as the
            // first assert checks.
            CameraServerConfiguration.Save(config, _dir, "setup.hsf");
            CameraServerConfiguration.Save(config, _dir, "setup.hsf");
            CameraServerConfiguration read = CameraServerConfiguration.CreateFromFile(Path.Combine(_dir, "setup.hsf"));

            Assert.True(File.Exists(Path.Combine(_dir, "setup.hsf.original")));
            Assert.Equal(Path.Combine(_dir, "setup.hsf"), read.FileLocation);
            // The top-level GlobalYaw reads back as null, while the window configuration keeps its
            // 10.
            Assert.Null(read.GlobalYaw);
            var original = config.CameraServers[0].CameraWindowConfiguration;
            var windows = read.CameraServers[0].CameraWindowConfiguration;
            Assert.Equal("Ladybug", read.CameraServers[0].Type);
            Assert.Equal(10, windows.GlobalYaw);
            Assert.Equal(new[] { "Camera 0", "Camera 1" }, windows.CameraWindows.Select(w => w.ID));
            Assert.Equal(90, windows.CameraWindows[1].MeshYaw);
            // The meshes are written into the file: the second window's vertex count and one
            // vertex's X match the built configuration.
            Assert.True(read.ContainsMeshes());
            Assert.Equal(original.CameraWindows[1].Mesh.Count, windows.CameraWindows[1].Mesh.Count);
            Assert.Equal(original.CameraWindows[1].Mesh[5].X, windows.CameraWindows[1].Mesh[5].X);
            GeneralMatrix intrinsic = windows.CameraWindows[0].IntrinsicMatrix;
            Assert.Equal(3, intrinsic.RowDimension);
            Assert.Equal(320, intrinsic.GetElement(0, 2));
            Assert.Equal(810, intrinsic.GetElement(1, 1));
            // No distortion coefficients were set, so none come back.
            Assert.Null(windows.CameraWindows[0].DistortionCoeffs);
            // The alpha mask goes through the file as PNG: its ramp survives.
            Assert.Equal(0, windows.CameraWindows[0].Mask[0, 3].Intensity);
            Assert.Equal(128, windows.CameraWindows[0].Mask[1, 3].Intensity);
            Assert.Equal(255, windows.CameraWindows[0].Mask[2, 3].Intensity);
            // Two separate reads of the same file compare equal under MyEquals.
            Assert.True(read.MyEquals(CameraServerConfiguration.CreateFromFile(Path.Combine(_dir, "setup.hsf"))));
        }

        [Fact]
        public void LegacyMeshLayoutIsConvertedOnRead()
        {
            string path = Path.Combine(_dir, "legacy.hsf");
            // The legacy layout nests X, Y and Z under Coord and names the texture values U and V.
            File.WriteAllText(path, "<CameraServerConfiguration><CameraServers><CameraServer><CameraWindowConfiguration><CameraWindows>"
                + "<CameraWindow><Mesh><MeshVertex><Coord><X>1</X><Y>2</Y><Z>3</Z></Coord><U>0.5</U><V>0.25</V></MeshVertex></Mesh><ID>old</ID></CameraWindow>"
                + "</CameraWindows></CameraWindowConfiguration></CameraServer></CameraServers></CameraServerConfiguration>");

            CameraWindow window = CameraServerConfiguration.CreateFromFile(path).CameraServers[0].CameraWindowConfiguration.CameraWindows.Single();

            Assert.Equal("old", window.ID);
            Vertex vertex = window.Mesh.Single();
            // Coord's X, Y and Z carry over, and U and V become the vertex's S and T.
            Assert.Equal(new[] { 1f, 2f, 3f, 0.5f, 0.25f }, new[] { vertex.X, vertex.Y, vertex.Z, vertex.S, vertex.T });
        }

        [Fact]
        public void UndoHistoryGivesBackEarlierSnapshots()
        {
            CameraServerConfiguration config = CreateConfiguration();
            var history = new CachedCameraServerConfiguration();

            // Reset takes the starting snapshot, and the Add after the rename records a second
            // one.
            history.Reset(config);
            config.Name = "changed";
            history.Add(config);
            // With CanAdd false the next Add is ignored, so "not kept" never enters the history.
            history.CanAdd = false;
            config.Name = "not kept";
            history.Add(config);

            // Undo gives snapshots newest first, and they are copies: the live object is now named
            // "not kept", yet the history returns "changed" and then "setup" with its matrix
            // intact.
            Assert.Equal("changed", history.Undo().Name);
            CameraServerConfiguration first = history.Undo();
            Assert.Equal("setup", first.Name);
            Assert.Equal(320, first.CameraServers[0].CameraWindowConfiguration.CameraWindows[0].IntrinsicMatrix.GetElement(0, 2));
            // At the oldest snapshot Undo goes no further and returns that same object again.
            Assert.Same(first, history.Undo());
        }

        [Fact]
        public void MeshIsGeneratedForTheWindowsOrientation()
        {
            var window = new CameraWindow
            {
                SphereRadius = 10,
                HorizontalMeshSegments = 4,
                VerticalMeshSegments = 4,
                HorizontalFov = 90,
                VerticalFov = 90,
                MeshYaw = 60,
                sensorYaw = 20
            };

            window.ResetMesh(10);

            // 4 x 4 quads of four vertices, covering the whole picture; quad (1, 1) ends on the
            // grid centre, which lies on the sphere in the direction of the summed yaw 60 + 20 + 10.
            Assert.Equal(64, window.Mesh.Count);
            Assert.Equal(new[] { 0f, 1f }, new[] { window.Mesh.Min(v => v.S), window.Mesh.Max(v => v.S) });
            Assert.Equal(new[] { 0f, 1f }, new[] { window.Mesh.Min(v => v.T), window.Mesh.Max(v => v.T) });
            // Index (1 * 4 + 1) * 4 + 2 = 22 is quad 5 in row-major order, and within it the third
            // vertex.
            Vertex centre = window.Mesh[(1 * 4 + 1) * 4 + 2];
            // At the summed yaw of 90 the centre lies at the full radius 10 on X, with Y and Z at
            // zero.
            Assert.Equal(10, centre.X, 4);
            Assert.Equal(0, centre.Y, 4);
            Assert.Equal(0, centre.Z, 4);
            Assert.Equal(0.5f, centre.S);
            // Rebuilding the mesh marks the display list for recreation.
            Assert.True(window.DisplayListCreationNeeded);

            var defaults = new CameraWindow();
            defaults.ResetMesh(0);
            // A default window has 39 by 30 quads of four vertices each, 4680 vertices in all.
            Assert.Equal(39 * 30 * 4, defaults.Mesh.Count);

            // The spherical factory's translation moves the mesh it builds.
            var still = CameraWindow.CreateSpherical(10, 10, 4, 4, 60, 0, 0, 90, 90, 0, 0, false, false, 0, 0, 0, 0);
            var moved = CameraWindow.CreateSpherical(10, 10, 4, 4, 60, 0, 0, 90, 90, 0, 0, false, false, 0, 1, 2, 3);
            // A translation of (1, 2, 3) shifts the first vertex by exactly those amounts, one per
            // axis.
            Assert.Equal(still.Mesh[0].X + 1, moved.Mesh[0].X, 4);
            Assert.Equal(still.Mesh[0].Y + 2, moved.Mesh[0].Y, 4);
            Assert.Equal(still.Mesh[0].Z + 3, moved.Mesh[0].Z, 4);
        }

        [Fact]
        public void MultiMeshFileIsImportedAndExportedAsAsc()
        {
            // A 2 by 2 grid header followed by four points read row by row: p0 (1,2,3), p1
            // (4,5,6), p2 (7,8,9), p3 (10,11,12).
            string text = "cols 2 rows 2\n1,2,3\n4,5,6\n7,8,9\n10,11,12\n";
            var meshes = Core.Utils.MeshGenerators.MeshImporter.LoadMultiMeshFileFromStream(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(text)));
            string path = Path.Combine(_dir, "mesh.asc");

            Core.Utils.MeshGenerators.MeshExporter.Save(path, meshes[0], Core.Utils.MeshGenerators.MeshFormat.ASC);

            Assert.Single(meshes);
            // One quad: top left, top right, bottom right, bottom left; (x, y, z) becomes (-y, z, x).
            Assert.Equal(new[] { "-2\t3\t1", "-5\t6\t4", "-11\t12\t10", "-8\t9\t7" }, File.ReadAllLines(path));
            Assert.Equal(0.5, meshes[0][1].U);
            Assert.Equal(0.5, meshes[0][2].V);
        }

        [Fact]
        public void GeneralMatrixTransformsRowPoints()
        {
            // The points (1 0 0) and (0 2 0), packed column by column, are moved, scaled and turned
            // a quarter counter-clockwise.
            var points = new GeneralMatrix(new double[] { 1, 0, 0, 2, 0, 0 }, 2);
            // Translate adds (1, 0, 0) to each row, so the rows become (2, 0, 0) and (1, 2, 0).
            points.Translate(new GeneralMatrix(new double[] { 1, 0, 0 }, 1));
            // Scaling by 2 gives (4, 0, 0) and (2, 4, 0); the quarter turn about z maps (x, y) to
            // (-y, x), which gives (0, 4) and (-4, 2).
            GeneralMatrix turned = points.MultiplyEquals(2) * GeneralMatrix.Rotation(0, 0, Math.PI / 2);

            Assert.Equal(0, turned.GetElement(0, 0), 10);
            Assert.Equal(4, turned.GetElement(0, 1), 10);
            Assert.Equal(-4, turned.GetElement(1, 0), 10);
            Assert.Equal(2, turned.GetElement(1, 1), 10);
            // A 2 by 3 matrix times itself has mismatched inner dimensions, 3 against 2, so the
            // multiplication throws.
            Assert.Throws<ArgumentException>(() => points * points);
        }
    }
}
