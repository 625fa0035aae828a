using System;

namespace ObneNex.Interfaces
{
	public interface ITileDownloader
	{
		event EventHandler<TileDownloaderZoomLevelProgressEventArgs> ZoomLevelProgress;
		event EventHandler<TileDownloaderProgressEventArgs> TotalProgress;

		// Whether the tile downloader has been cancelled
		// State transition defaults to true when ZoomLevelProgress or TotalProgress
		// raise an exception
		bool Cancelled { get; }

		// Map type from which tiles are downloaded
		string MapTypeName { get; }

		// Number of tiles that remain to be downloaded
		int TilesRemaining { get; }

		// Cancells the tile downloading
		void Cancel();

		// Download tiles
		// "path" is the directory to download the tiles into
		void DownloadTo(string path);
		/// <summary>
		/// Call Initialize with the zoom range before DownloadTo; the minimum should not exceed the
		/// maximum.
		/// </summary>
		void Initialize(int minZoom, int maxZoom);
	}
}
