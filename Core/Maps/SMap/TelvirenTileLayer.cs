/*
 * A SharpMap tile layer that keeps the typed tile source it was built from, readable through
 * TileSource.
 */
using System;
using System.Drawing;
using BruTile;
using SharpMap.Layers;

namespace Core.Maps.SMap
{
    internal class TelvirenTileLayer : TileLayer
    {
        public TelvirenTileSource TileSource { get; private set; }

        /// <summary>
        /// Passes Color.Empty as the transparent colour and turns off error display in tiles.
        /// </summary>
        public TelvirenTileLayer(TelvirenTileSource tileSource, String layerName)
            : base(tileSource, layerName, new Color(), false)
        {
            TileSource = tileSource;
        }

        public TelvirenTileLayer(TelvirenTileSource tileSource, String layerName, Color transparentColor, Boolean showErrorInTile)
            : base(tileSource, layerName, transparentColor, showErrorInTile)
        {
            TileSource = tileSource;
        }
    }
}
