/*
 * Downloads the base layer's tiles for a map area over a range of zoom levels into a PNG file
 * cache on disk. The constructor converts the envelope into map coordinates and picks the base
 * layer; Initialize must run next to fill one tile list per zoom level and set TilesRemaining, and
 * DownloadTo then walks those lists in order. DownloadTo skips tiles already cached, raises
 * per-level and total progress events, and stops between tiles once Cancel sets the flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using BruTile;
using BruTile.Cache;
using Core.Utils.TypesSharpMap;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using SharpMap.Layers;


namespace Core.Maps.SMap
{
    internal class SharpMapTileDownloader : ITileDownloader
    {
        private readonly SharpMapControl _control;
        private readonly Extent _extent;
        private readonly List<IList<TileInfo>> _tilesToDownload = new List<IList<TileInfo>>();
        private TelvirenTileLayer _layer;
        public string MapTypeName
        {
            get { return _layer == null ? "Unknown" : _layer.LayerName; }
        }

        public event EventHandler<TileDownloaderZoomLevelProgressEventArgs> ZoomLevelProgress;
        public event EventHandler<TileDownloaderProgressEventArgs> TotalProgress;

        public bool Cancelled { get; private set; }
        public int TilesRemaining { get; private set; }

        /// <summary>
        /// The envelope is converted here, so a later change of map projection does not affect an
        /// existing downloader.
        /// </summary>
        public SharpMapTileDownloader(SharpMapControl control, Envelope envelope)
        {
            _control = control;
            _extent = TransformToMapExtent(envelope);
            // Null when the base layer is not a TelvirenTileLayer; then nothing is queued or
            // downloaded.
            _layer = control.Map.Layers[_control.BaseLayer] as TelvirenTileLayer;

        }

        private Extent TransformToMapExtent(Envelope envelope)
        {
            var extent = new TelvirenBoundingBox(envelope.MinX, envelope.MinY, envelope.MaxX, envelope.MaxY);
            extent = _control.ConvertToMap(extent);

            return new Extent(extent.Min.X, extent.Min.Y, extent.Max.X, extent.Max.Y);
        }

        /// <summary>
        /// Rebuilds the queue from scratch on each call. For example, minZoom 2 and maxZoom 5 give
        /// four lists: levels 2 and 3 cover the schema's full extent, and levels 4 and 5 cover only
        /// the requested area.
        /// </summary>
        public void Initialize(int minZoom, int maxZoom)
        {
            _tilesToDownload.Clear();
            if (_layer != null)
            {
                for (int i = minZoom; i <= maxZoom ; i++)
                {
                    IList<TileInfo> infos = (i > 3) ? _layer.TileSource.Schema.GetTilesInView(_extent, i).ToList() : _layer.TileSource.Schema.GetTilesInView(_layer.TileSource.Schema.Extent, i).ToList();
                    _tilesToDownload.Add(infos ?? new List<TileInfo>());
                }
            }

            // Total across all levels; DownloadTo copies this as the denominator for total
            // progress.
            TilesRemaining = _tilesToDownload.SelectMany(x => x).Count();
        }

        public void DownloadTo(string path)
        {
            Cancelled = false;

            if (_layer != null)
            {
                // Tiles go into a subfolder named after the layer, so different map types do not
                // share a cache.
                path = System.IO.Path.Combine(path, _layer.LayerName);

                try
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch (Exception)
                {
                    // When the folder cannot be created, the method returns without any progress
                    // events, including the final 100%.
                    return;
                }

            var cache = new BruTile.Cache.FileCache(path, "png");
            var totalTiles = TilesRemaining;
            // This counts processed lists from 1, not actual zoom numbers: with minZoom 5 the
            // first list is reported as level 1.
            var zoomLevel = 1;

                foreach (var list in _tilesToDownload)
                {
                    var tileIndex = 0;
                    foreach (var tileInfo in list)
                    {   
                        byte[] bytes = null;

                        // Cached tiles are not fetched again but still count towards progress
                        // below.
                        var cached = cache.Find(tileInfo.Index) != null;
                        if (!cached)
                        {
                            try
                            {
                                bytes = _layer.TileSource.Provider.GetTile(tileInfo);
                            }
                            catch (WebException)
                            {
                                // Ignore external services not reachable
                            }
                        }

                        if (bytes != null)
                        {
                            cache.Add(tileInfo.Index, bytes);
                        }
                        else if (!cached) Console.WriteLine("Failed to download tile {0}", tileInfo);

                        // Decremented for every tile, whether it was downloaded, already cached or
                        // failed.
                        TilesRemaining--;
                        
                        tileIndex++;
                        // Reports on tiles 1, 4, 7 and so on. A 10-tile list reports 10%, 40%, 70%
                        // and 100%.
                        if (tileIndex % 3 == 1)
                        {
                            if (ZoomLevelProgress != null)
                            {
                                ZoomLevelProgress(this, new TileDownloaderZoomLevelProgressEventArgs(100.0*tileIndex/list.Count, zoomLevel));
                            }    
                            if (TotalProgress != null)
                            {
                                TotalProgress(this, new TileDownloaderProgressEventArgs(100.0*(totalTiles - TilesRemaining)/totalTiles));
                            }
                        }

                        // Cancel takes effect only between tiles; a GetTile call already running
                        // is allowed to finish.
                        if (Cancelled)
                        {
                            break;
                        }
                    }

                    if (Cancelled)
                    {
                        break;
                    }

                    if (ZoomLevelProgress != null)
                    {
                        ZoomLevelProgress(this, new TileDownloaderZoomLevelProgressEventArgs(100.0, zoomLevel));
                    }

                    zoomLevel++;
                }
            }


            // Reached with no layer as well, so callers then get 100% even though nothing was
            // downloaded.
            if (!Cancelled)
            {
                if (TotalProgress != null)
                {
                    TotalProgress(this, new TileDownloaderProgressEventArgs(100.0));
                }
            }
        }

        /// <summary>
        /// Only sets the flag; DownloadTo clears it on entry, so a Cancel made before the download
        /// starts has no effect.
        /// </summary>
        public void Cancel()
        {
            Cancelled = true;
        }
    }
}
