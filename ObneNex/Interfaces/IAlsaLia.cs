/*
 * Exposes the position provider, mediator and map, together with recording control: opening a
 * file, jumping to a frame index, and finding a frame index from a longitude and latitude.
 */
using System;
using Core.Layers.Interfaces;
using ObneNex.Interfaces;

namespace ObneNex.Interfaces
{
	public interface IAlsaLia
	{
		event EventHandler StorageHasFinishedInitialization;

		IPositionProvider PositionProvider { get; }
		IMediator Mediator { get; }
		IMap Map { get; }

		string CurrentFile { get; }
		int CurrentFrameIndex { get; }

		void InitHandleExportLayer(ILayerManagerControl layerManagerControl);
		bool OpenFile(String file);
		void GotoFrame(int frameNr);
		int Frame(double longitude, double latitude);
	}
}
