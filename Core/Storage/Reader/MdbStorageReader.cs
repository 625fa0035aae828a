using System;
using System.IO;
using Core.Layers.Interfaces;
using Core.Models;

namespace Core.Storage.Reader
{
    /// <summary>
    /// Plays the frames of a survey database (*.mdb): the recording path names the database,
    /// whose frames lie beside it. When the frames are loaded the host is asked to create the
    /// database's layer (see MdbLayerSettings).
    /// </summary>
    public class MdbStorageReader : StorageReader
    {
        private readonly Action _createLayer;

        public IMediator Mediator { get; private set; }

        public MdbStorageReader(IMediator mediator, Action createLayer)
        {
            Mediator = mediator;
            _createLayer = createLayer;
        }

        protected override void SetFileReaderPath(string path)
        {
            base.SetFileReaderPath(Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Has the layer created, then leaves the frames to the usual loaders (frames.xml or the
        /// index beside the database).
        /// </summary>
        protected override bool RetrieveFrameDataSetFromDatabase(string path, out FramesDataSet framesDataSet)
        {
            if (_createLayer != null)
                _createLayer();
            return base.RetrieveFrameDataSetFromDatabase(path, out framesDataSet);
        }
    }
}
