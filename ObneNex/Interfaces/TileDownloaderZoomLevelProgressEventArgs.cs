/*
 * Adds the zoom level to download progress, sharing the base class's percentage.
 */
namespace ObneNex.Interfaces
{
	public class TileDownloaderZoomLevelProgressEventArgs:TileDownloaderProgressEventArgs
	{
		public int ZoomLevel { get; set; }

		public TileDownloaderZoomLevelProgressEventArgs(double percentageComplete, int zoomLevel):base(percentageComplete)
		{
			ZoomLevel = zoomLevel;
		}
	}
}
