/*
 * Loads the tile index for a folder at construction, maps each frame of a track to the tile
 * containing it, loading each needed grid once, and can resample the loaded tiles into one 256 by
 * 768 height grid. BuildDemFileIndexForFrames has to run before ResampleAndCombineDemFileData,
 * since the latter only reads grids already held by file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Visualizers.MasterMind
{
    public class DemFileManager
    {
        private Dictionary<Frame, DemFileMetaData> _demFileMetaDataPerFrame = new Dictionary<Frame, DemFileMetaData>();
        private Dictionary<string, DemFileData> _demFileDataPerFileName = new Dictionary<string, DemFileData>();
        private readonly DemFileMetaDataCollection _metaDataStuff;
        private readonly string _selectedPath;

        public DemFileManager(string selectedPath)
        {
            _selectedPath = selectedPath;
            _metaDataStuff = DemFileImporter.ProcessFolder(_selectedPath);
        }

        private float[,] ResampleAndCombineDemFileData()
        {
            int NVOXEL = 256;

            // Union of the loaded tiles' boxes; Calculate needs at least one loaded tile.
            var boundingBox = BoundingBox.Calculate(_demFileDataPerFileName.Values.Select(v => v.BoundingBox).ToList());
            int nrBlocksWidth = 3;
            int nrBlocksHeight = 1;

            int nrColumns = nrBlocksWidth * NVOXEL;
            int nrRows = nrBlocksHeight * NVOXEL;

            // stepX is negative when West < East, so starting at East the columns walk westwards
            // while rows walk north from South; the last sample sits one step short of North and
            // of West.
            var stepY = (boundingBox.North - boundingBox.South) / nrRows;
            var stepX = (boundingBox.West - boundingBox.East) / nrColumns;

            var latCurrent = boundingBox.South;
            var lonCurrent = boundingBox.East;


            var h = new float[nrRows, nrColumns];
            for (int j = 0; j < nrRows; j++)
            {
                var curLat = stepY * j + latCurrent;
                for (int i = 0; i < nrColumns; i++)
                {
                    var curLon = i * stepX + lonCurrent;
                    h[j, i] = _demFileDataPerFileName[_metaDataStuff.FindMetaData(curLat, curLon).FileName].GetHeight(curLat, curLon);
                }
            }
            return h;
        }

        private void BuildDemFileIndexForFrames(DemFileMetaDataCollection metaDataStuff, List<Frame> frames)
        {
            // Starts from empty maps so tiles from an earlier track are dropped.
            _demFileMetaDataPerFrame = new Dictionary<Frame, DemFileMetaData>();
            _demFileDataPerFileName = new Dictionary<string, DemFileData>();
            foreach (var frame in frames)
            {
                var metaData = metaDataStuff.FindMetaData((decimal)frame.Latitude, (decimal)frame.Longitude);
                if (metaData == null)
                {
                    throw new ArgumentException("collection of dem files do not cover the travelpath");
                }
                _demFileMetaDataPerFrame[frame] = metaData;
                // A tile shared by many frames is parsed only on its first hit.
                if (!_demFileDataPerFileName.ContainsKey(metaData.FileName))
                {
                    _demFileDataPerFileName[metaData.FileName] = DemFileImporter.ProcessFile(metaData.FileName, metaData.BoundingBox);
                }
            }
        }
    }
}
