/*
 * Drives measurements through the tools manager. Setting MeasurementMode activates the measurement
 * tool registered for that mode, and a finished drawing or a switch away from measuring raises
 * MeasurementCompleted. Initialize must run once after construction to add the measurement layer
 * to the layer manager and hook each measurement tool's DrawingComplete. Making a non-measurement
 * tool active sets the mode back to None, which reports a cancelled measurement.
 */
using System;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using ObneNex.Interfaces;

namespace ObneNex.Managers
{
	class ToolBasedMeasurementManager : IMeasurementManager
	{
		#region Variables
		private readonly MeasurementLayer _measurementLayer = new MeasurementLayer("MeasurementLayer");
		#endregion


		#region Events
		public event EventHandler<MeasurementCompletedEventArgs> MeasurementCompleted;
		#endregion

	
		#region Properties
		public IEditLayer MeasurementLayer
		{
			get { return _measurementLayer; }
		}

		public MeasurementMode MeasurementMode
		{
			get { return _measurementMode; }
			// Only a change does anything. A mode with no matching tool still becomes the current
			// mode, and the active tool stays as it was. Going to None reports a cancelled
			// measurement with no feature.
			set
			{
				if (_measurementMode != value)
				{
					if (value != MeasurementMode.None)
					{
						IMeasurementTool measurementTool = FindMeasurementTool(value);

						if (measurementTool != null)
							_toolsManager.ActiveTool = measurementTool;
					}
					else
					{
						CompleteMeasurement(true, null);
					}

					_measurementMode = value;
				}
			}
		}
		#endregion

		private IMeasurementTool FindMeasurementTool(MeasurementMode value)
		{
			return _toolsManager.AllTools.OfType<IMeasurementTool>().FirstOrDefault(x => x.MeasurementMode == value);
		}

		#region Managers
		private readonly ILayerManager _layerManager;
		private readonly IToolsManager _toolsManager;
		#endregion

		public ToolBasedMeasurementManager(
			ILayerManager layerManager,
			IToolsManager toolsManager)
		{
			_toolsManager = toolsManager;
			_layerManager = layerManager;

			_toolsManager.ActiveToolChanged += _toolsManager_ActiveToolChanged;
		}

		void _toolsManager_ActiveToolChanged(object sender, EventArgs e)
		{
			if (!(_toolsManager.ActiveTool is IMeasurementTool))
				MeasurementMode = MeasurementMode.None;
		}


		/// <summary>
		/// A finished drawing is reported as not cancelled and carries the drawn feature.
		/// </summary>
		void tool_DrawingComplete(object sender, DrawingCompleteEventArgs e)
		{
			CompleteMeasurement(false, e.Feature);
		}


		private MeasurementMode _measurementMode;

		/// <summary>
		/// Raises the event first, then deactivates the active tool only if it is a measurement
		/// tool, so each completion ends that tool's use.
		/// </summary>
		private void CompleteMeasurement(bool cancelled, NetTopologySuite.Features.Feature feature)
		{
			var measurementCompletedEventArgs = new MeasurementCompletedEventArgs(cancelled, feature);

			if (MeasurementCompleted != null)
				MeasurementCompleted(this, measurementCompletedEventArgs);

			if (_toolsManager.ActiveTool is IMeasurementTool)
				_toolsManager.Deactivate();
		}

		public void Initialize()
		{
			_measurementLayer.FeatureCancelEvent += _measurementLayer_FeatureCancelEvent;

			_layerManager.Add(_measurementLayer);

			foreach (IMeasurementTool tool in _toolsManager.AllTools.OfType<IMeasurementTool>())
			{
				tool.DrawingComplete += tool_DrawingComplete;
			}
		}

		void _measurementLayer_FeatureCancelEvent(IEditLayer layer, IEditFeature feature)
		{
		}
	}
}
