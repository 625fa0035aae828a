/*
 * Central contract through which the player, layer, selection and view parts reach one another.
 * Callers open a recording with OpenFile and move through its frames with the GotoFrame overloads
 * or IncrementFrame, all of which return nothing. The outcome reaches listeners through the
 * NewFrame, NewPlayMode and NewPlayDirection events instead. Layer, selection, renderer and entity
 * managers are read through the mediator rather than being handed to each caller separately.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces.IO;
using System.Drawing;
using Core.Utils.Types;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using ObneNex.Interfaces.Tools;
using NetTopologySuite.Features;

namespace Core.Layers.Interfaces
{
	public interface IMediator
	{
		event EventHandler StorageInitialized;
		event GpsInfoDelegate GpsInfoEvent;
		
		#region Player functions
		string CurrentFile { get; }
		int CurrentFrameNr { get; }		
		event EventHandler<NewFrameEventArgs> NewFrame;
		event EventHandler<NewPlayModeEventArgs> NewPlayMode;
		event EventHandler<NewPlayDirectionEventArgs> NewPlayDirection;
		ISupportOffScreenRendering OffscreenRenderer { get; }
		#endregion

		#region Interface functions
		//functions for sending information to the mediator
		SerializebleGPSInfo CurrentGps();

		//functions for requesting information from the mediator
		bool OpenFile(string path);
		/// <summary>
		/// The three GotoFrame overloads pick a frame by position with a timestamp, by frame id, or
		/// by index.
		/// </summary>
		void GotoFrame(IPoint point, DateTime stamp);
		void GotoFrame(Guid id);
		void GotoFrame(int frameIndex);
		double LookAtFeature(Guid fromFrameId, Feature feature);
		void IncrementFrame(int step);
		#endregion

		#region Layermanager functions
		IEditLayerManager LayerManager { get; }
		IFeatureSelectionManager SelectionManager { get; }
		IFeatureSelectionGroupManager SelectionGroupManager { get; }
		ILayerRendererManager LayerRendererManager { get; }
		ILayerEntitiesManager LayerEntitiesManager { get; }
		/// <summary>
		/// The only settable member, so a layer manager control can be attached after the mediator
		/// exists.
		/// </summary>
		ILayerManagerControl LayerManagerControl { get; set; }
		#endregion

		#region View functions
		void SetViewDirection(double angle);
		#endregion

		#region Entity functions
		void ExportEntities(IEnumerable<string> ids);
		#endregion

		#region Player interface functions
		void SetPlayMode(PlayMode m);
		/// <summary>
		/// Takes a raw int, which NewPlayDirectionEventArgs later casts directly to IPlayDirection.
		/// </summary>
		void SetPlayDirection(int playDirection);
		#endregion

		#region Screenshot interface
		Bitmap CaptureScreen();
		Bitmap CaptureScreen(Size size);
		#endregion

		#region Feature Goto interface
		void GotoFeature(Feature feature);
		#endregion

		#region Feature clicking interface
		void OpenAnnotationPopup(ILayer layer, Feature feature);
		#endregion
		
		#region Progress dialogs
		/// <summary>
		/// Shows the given transaction as a progress dialog
		/// </summary>
		void VisualProgress(ILayerTransaction transaction);
		#endregion

		#region Miscellaneous
		Icon MainIcon { get; }
		#endregion
	}
}
