/*
 * Opens a recording whose camera layout is stored in an Access database, combining it with a
 * setup.hsf file in the database's directory. When that file exists it is loaded. If it holds a
 * single LadyBug-type server, its masks and mesh texture coordinates are reshaped and its stream
 * indexes are remapped to camera numbers from the database. When the file is missing, a
 * configuration is generated from the lk_Camera rows: the lever arm is the mean camera position
 * and each window takes its mesh angles from its row. That configuration is saved and read back.
 * Either way the ack lists are cleared and the reader starts playing the database path.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using Core.Utils;
using Core.Convertors.LadybugConvertor;
using Core.Storage;
using System.Windows.Forms;
using Core.Utils.Types;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Data;
using System.Data.OleDb;
using System.IO;
using ObneNex.Interfaces;
using Core.Layers.Interfaces;
using Core.Storage.Reader;
using Core.Models.Types;
using Telviren.SDK.Math.Camera;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Core.Storage
{
    public class MdbStorageReaderClient : Core.Storage.StorageReaderClient
    {
        /// <summary>
        /// Connection string template; {0} receives the database path with single quotes doubled,
        /// so the path stays inside the quoted Data Source value.
        /// </summary>
        const string ACCESSCONN = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source='{0}'";
        //widen this query if you want to extract more data from the table
        const string CAMERA_TABLE_QUERY = "SELECT " +
            "   Name,Camera,X,Y,Z,ROLL,PITCH,YAW " +
            "FROM " +
            "   lk_Camera " +
            "WHERE " +
            "   ForVideoRating = -1";
        const string CAMERA_TABLE_NAME = "lk_Camera";
        const string LADYBUGNAME = "Romdas360";

        /// <summary>
        /// Both tables are keyed by the Camera column and are filled only while generating a
        /// configuration; every successful path clears them, so a later open starts empty.
        /// </summary>
        private readonly IDictionary<int, string> cameraTable = new Dictionary<int, string>();
        private readonly IDictionary<int, CameraConfig> cameraConfigTable = new Dictionary<int, CameraConfig>();

        private class CameraConfig
        {
            public CameraConfig(double x, double y, double z, double roll, double pitch, double yaw)
            {
                X = x;
                Y = y;
                Z = z;
                Roll = roll;
                Pitch = pitch;
                Yaw = yaw;
            }
            public double X { get; private set; }

            public double Y { get; private set; }

            public double Z { get; private set; }

            public double Roll { get; private set; }

            public double Pitch { get; private set; }

            public double Yaw { get; private set; }
        }


        /// <summary>
        /// The reader is an MdbStorageReader built from the mediator and the layer callback; this
        /// class adds only the database and setup handling.
        /// </summary>
        public MdbStorageReaderClient(ObneNex.Interfaces.ILadybugContextProvider contextProvider, ObneNex.Interfaces.IGraphicsContextProvider gfxContextProvider, IMediator mediator, Action createLayer)
            : base(new MdbStorageReader(mediator,createLayer), contextProvider,gfxContextProvider)
        {
       }

        public override void SaveCameraConfig(CameraServerConfiguration conf)
        {
            // _currentRecording is the database file here, so the setup file is saved in its
            // directory, not in the recording path itself as the base class does.
            CameraServerConfiguration.Save(conf, Path.GetDirectoryName(_currentRecording), _currentSetupFile);
        }

        public override bool OpenRecording(string path, bool autostart, bool direction)
        {
            // The setup name must be set before the path below is built; OpenRecording is
            // overridden as a whole, so the base TryLoadCameraServerConfiguration is not used.
            _currentSetupFile = "setup.hsf";
            _reader.StopPlayer();
            _currentRecording = path;

            var cameraConfigPath = Path.GetDirectoryName(_currentRecording) + "\\" + _currentSetupFile;
            CameraServerConfig = null;
            // An existing setup file that fails to parse aborts the open with false, after the
            // player has already been stopped.
            if (File.Exists(cameraConfigPath))
            {
                try
                {
                    CameraServerConfig = CameraServerConfiguration.CreateFromFile(cameraConfigPath);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            DataSet dsTransfer = new DataSet();

            //connect to the database using ACCESSCONN
            OleDbConnection conn = null;

            try
            {
                // A null path becomes an empty Data Source; if the connection cannot be created,
                // the error is shown in a message box and the open fails.
                conn = new OleDbConnection(string.Format(ACCESSCONN, (path ?? string.Empty).Replace("'", "''")));
            }
            catch (Exception ex)
            {
                MessageBox.Show("MdbStorageReaderClient: Failed to create a database connection.\n" + ex.Message,
                                "Mdb Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }

            try
            {
                //create and fill a dataset with data from specified access table
                OleDbCommand selectCommand = new OleDbCommand(CAMERA_TABLE_QUERY, conn);
                OleDbDataAdapter dataAdapter = new OleDbDataAdapter(selectCommand);

                conn.Open();
                dataAdapter.Fill(dsTransfer, CAMERA_TABLE_NAME);
            }
            catch (Exception ex)
            {
                MessageBox.Show("MdbStorageReaderClient: Could not fill camera table '" + CAMERA_TABLE_NAME +
                                "'using query: '" + CAMERA_TABLE_QUERY + Environment.NewLine +
                                "Exception:" + ex.Message,
                                "Mdb Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // Runs on success and on failure, so the connection is already closed when the
                // rows are read from the filled DataSet.
                conn.Close();
            }

            DataRowCollection rows = dsTransfer.Tables[CAMERA_TABLE_NAME].Rows;

            if (null != CameraServerConfig)
            {
                // Only the first server's type is tested, and the LadyBug preprocessing runs only
                // when that server is the only one.
                var isLadyBug = CameraServerConfig.CameraServers[0].Type == "LadyBug" || CameraServerConfig.CameraServers[0].Type == "ProcessedLadyBug";
                
                if (CameraServerConfig.CameraServers.Count == 1 && isLadyBug)
                {
                    var cameraWindows = CameraServerConfig.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
                    foreach (var cameraWindow in cameraWindows)
                    {
                        //Ladybug mask preprocessing
                        if (cameraWindow.Mask != null)
                        {
                            // The mask is rotated 90 degrees and a white (255) strip 0.0839 times
                            // the rotated height is stacked above it; a rotated height of 1000
                            // gives an 83-row strip and a 1083-row mask. The old mask, the rotated
                            // copy and the strip are disposed, and only the merged image is kept.
                            var mask = cameraWindow.Mask.Rotate(90, new Gray(), false);
                            var mask2 = new Image<Gray, byte>(mask.Width, (int)(mask.Height * 0.0839f), new Gray(255));
                            var merged = mask2.ConcateVertical(mask);

                            cameraWindow.Mask.Dispose();
                            cameraWindow.Mask = merged;
                            mask.Dispose();
                            mask2.Dispose();
                        }

                        //Ladybug texture coordinate preprocessing
                        foreach (var vertex in cameraWindow.Mesh)
                        {
                            // S and T trade roles, so the old S is saved first: S = 0.5 and T =
                            // 0.2 become S = 0.8 and T = 0.0839 + 0.5 / 1.0839 ≈ 0.545.
                            float oldS = vertex.S;
                            vertex.S = (1 - vertex.T);
                            vertex.T = 0.0839f + oldS / 1.0839f;
                        }
                    }

                    // Maps a window's StreamIndex to a row's Camera value. The row name must
                    // contain LADYBUGNAME and split on '-' into exactly two parts with a numeric
                    // suffix; suffix 2 matches StreamIndex 3. Any other name is skipped.
                    var ladyBugToCamera = new Dictionary<int, int>();
                    foreach(DataRow row in rows)
                    {
                        if (row["Name"].ToString().Contains(LADYBUGNAME))
                        {
                            var ladybugData = row["Name"].ToString().Split(new[] { '-' });
                            if (ladybugData.Length == 2)
                            {
                                var ladybugIndex = -1;
                                if (int.TryParse(ladybugData[1], out ladybugIndex))
                                {
                                    foreach(var cameraWindow in cameraWindows)
                                    {
                                        if (cameraWindow.StreamIndex == ladybugIndex+1)
                                        {
                                            ladyBugToCamera[cameraWindow.StreamIndex] = Convert.ToInt32(row["Camera"]);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The mapping is applied only after all rows are read, so every row is matched
                    // against the original stream indexes and never against camera numbers already
                    // written.
                    foreach (var cameraWindow in cameraWindows)
                    {
                        if(ladyBugToCamera.Keys.Contains(cameraWindow.StreamIndex))
                        {
                            cameraWindow.StreamIndex = ladyBugToCamera[cameraWindow.StreamIndex];
                        }
                    }
                }
                // In this branch the loaded setup is used as it is, with no regeneration or
                // saving.
                this.cameraConfigTable.Clear();
                this.cameraTable.Clear();
                _congestionControl.ClearAckLists();
                _reader.StartPlayer(_currentRecording, autostart, direction);
                return true;
            }

            //one by one, feed all structural information into SerializableCameraServerConfiguration format
            double meanX, meanY;
            // From here on no setup file existed, so one is generated from the database rows.
            double meanZ = meanY = meanX = 0.0;
            foreach (DataRow row in rows)
            {
                // A duplicate Camera value makes Dictionary.Add throw, and that exception leaves
                // OpenRecording uncaught.
                this.cameraTable.Add(Convert.ToInt32(row["Camera"]), row["Name"].ToString());
                this.cameraConfigTable.Add(Convert.ToInt32(row["Camera"]),
                                           new CameraConfig(
                                           Convert.ToDouble(row["X"]),
                                           Convert.ToDouble(row["Y"]),
                                           Convert.ToDouble(row["Z"]),
                                           Convert.ToDouble(row["ROLL"]),
                                           Convert.ToDouble(row["PITCH"]),
                                           Convert.ToDouble(row["YAW"])));
                meanX += Convert.ToDouble(row["X"]);
                meanY += Convert.ToDouble(row["Y"]);
                meanZ += Convert.ToDouble(row["Z"]);
            }

            // Math.Max stops an empty table from dividing by zero and leaves the means at 0; rows
            // with X of 1.0 and 3.0 give meanX 2.0.
            meanX /= Math.Max(1, this.cameraConfigTable.Count());
            meanY /= Math.Max(1, this.cameraConfigTable.Count());
            meanZ /= Math.Max(1, this.cameraConfigTable.Count());
            
            Telviren.SDK.Data.Types.CameraServerConfiguration configuration =
                CameraServerConfigurationFactory.CreateCameraServerConfiguration(cameraTable);

            configuration.LeverArmX = new Decimal(meanX);
            configuration.LeverArmY = new Decimal(meanY);
            configuration.LeverArmZ = new Decimal(meanZ);

            configuration.CameraServers.ForEach( (w) =>
            {
                w.CameraWindowConfiguration.CameraWindows.ForEach((x) =>
                    {
                        // Each window's StreamIndex is looked up as a Camera number; a window with
                        // no matching row throws KeyNotFoundException.
                        x.MeshRoll      = this.cameraConfigTable[x.StreamIndex].Roll;
                        x.MeshPitch      = this.cameraConfigTable[x.StreamIndex].Pitch;
                        x.MeshYaw      = this.cameraConfigTable[x.StreamIndex].Yaw;
                    });

            });

            // Regeneration runs after the mesh angles are set, so it sees them, and before the
            // save.
            CameraServerConfigurationFactory.RegenerateCameraServerConfiguration(configuration);

            // The generated object is the SDK configuration type, while CameraServerConfig has
            // another type. The file is therefore written here and read back below.
            Telviren.SDK.Data.Types.CameraServerConfiguration.Save(configuration, Path.GetDirectoryName(_currentRecording), _currentSetupFile);

            this.cameraConfigTable.Clear();
            this.cameraTable.Clear();

            try
            {
                // If reading back or starting the player fails, the method returns false; the file
                // already written stays on disk.
                CameraServerConfig = CameraServerConfiguration.CreateFromFile(cameraConfigPath);
                _congestionControl.ClearAckLists();
                _reader.StartPlayer(_currentRecording, autostart, direction);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static ILayerIOSettings Schema()
        {
            return new MdbLayerSettings();
        }
    }
}
