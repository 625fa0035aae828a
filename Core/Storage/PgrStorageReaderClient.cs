/*
 * Reads a PGR recording through PgrStorageReader and looks for the setup file in the directory
 * that contains the recording file. When no setup file exists, one is generated from the
 * recording: a single camera server of type "LB" whose windows come from LadyBugUtils. Each
 * window's mask is written beside the recording as a JPEG and referenced by file name. The
 * generated setup is saved as setup.hsf and read back, so the open continues as if the file had
 * existed.
 */
using System;
using System.Net.Sockets;
using Core.Utils;
using Core.Convertors.LadybugConvertor;
using System.Windows.Forms;
using Core.Utils.Types;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using Core.Storage.Reader;
using ObneNex.Interfaces;
using Core.Models.Types;
using Core.Utils.LadyBug;
using Core.Layers;

namespace Core.Storage
{
    public class PgrStorageReaderClient : Core.Storage.StorageReaderClient
    {
        public PgrStorageReaderClient(ILadybugContextProvider contextProvider, IGraphicsContextProvider gfxContextProvider)
            :base(new PgrStorageReader(),contextProvider,gfxContextProvider)
        {
            
        }

        protected override bool TryLoadCameraServerConfiguration(out CameraServerConfiguration config)
        {
            //the setup file is looked up next to the recording
            string file = Path.Combine(new DirectoryInfo(
                _currentRecording).Parent.FullName,
                _currentSetupFile);
            config = null;
            if (File.Exists(file))
            {
                try
                {
                    config = CameraServerConfiguration.CreateFromFile(file);
                }
                catch (Exception)
                {
                    // A setup file that exists but cannot be read fails the open with config null,
                    // and no new file is generated over it.
                    return false;
                }

                return true;
            }
            //the setup file does not exist !

            //create one from the currentrecording path
            CameraServerConfiguration csc = new CameraServerConfiguration();
            csc.CameraServers = new List<CameraServer>();
            csc.Description = "Generated LB setup from PGR";
            csc.Name = Path.GetFileNameWithoutExtension(_currentRecording);

            CameraServer ladybugCameraServer = new CameraServer();
            ladybugCameraServer.Type = "LB";
            ladybugCameraServer.CameraWindowConfiguration =
                LadyBugUtils.CreateLadybugConfiguration(_currentRecording);

            foreach (CameraWindow cw in ladybugCameraServer.CameraWindowConfiguration.CameraWindows)
            {
                // A window with StreamIndex 2 gets the relative name alphamask_2.jpg, saved next
                // to the recording.
                cw.URL = "alphamask_" + cw.StreamIndex.ToString() + ".jpg";
                cw.Mask.Save(Path.Combine(Path.GetDirectoryName(_currentRecording), cw.URL));
                cw.MaskValue = 1;
                cw.Mask = null; //let the serializer handle the save
            }

            csc.CameraServers.Add(ladybugCameraServer);
            // The literal name matches the _currentSetupFile set by the base OpenRecording, so the
            // next open finds this file at the path checked above.
            CameraServerConfiguration.Save(
                csc,
                Path.GetDirectoryName(_currentRecording),
                "setup.hsf");

            config = CameraServerConfiguration.CreateFromFile(
                    Path.Combine(Path.GetDirectoryName(_currentRecording), "setup.hsf"));

            return true;
        }
    }
}
