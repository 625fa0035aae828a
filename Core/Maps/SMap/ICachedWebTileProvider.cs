/*
 * Tile provider contract that also exposes the MultiCache holding its tiles.
 */
using BruTile;
using Core.Maps.SMap;

namespace Core.Maps.Smap
{
    internal interface ICachedWebTileProvider : ITileProvider
    {
        MultiCache Cache { get; }
    }
}
