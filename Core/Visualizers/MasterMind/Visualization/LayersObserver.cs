/*
 * Manages two sketch layers in the mediator's layer manager, one for the line-of-sight frames and
 * one marking the frames in sight, and fills them from the data provider. Each layer keeps its own
 * state. CreateLayers moves NONE to REQUESTED, a matching added layer moves REQUESTED to ACTIVE,
 * UpdateLayers moves ACTIVE to FILLED, and a removal returns ACTIVE or FILLED to NONE. Any
 * exception in these handlers puts both layers in ERROR, which no transition here leaves.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Core.Layers.DataProviders;
using Core.Layers.Interfaces;
using Core.Layers.Styling;
using Core.Visualizers.MasterMind.Events;
using Core.Visualizers.MasterMind.Interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using System.Windows.Forms;
using Core.Utils.Interfaces;
using LayerType = Core.Visualizers.MasterMind.Events.LayerType;

namespace Core.Visualizers.MasterMind.Visualization
{
  public class LayersObserver
  {
    private enum LayerState
    {
      NONE,
      ACTIVE,
      ERROR,
      REQUESTED,
      FILLED
    };

    private IMediator _mediator;

    private LayerState _lsframe;
    private LayerState _lsMark;

    private IEditLayer _markerLayer;
    private IEditLayer _framesLayer;

    private MasterMindControl _ctrl;
    private FrameMarkers _frameMarkers;

    /// <summary>
    /// Raised once a requested layer has been added, carrying which kind of layer it is and the
    /// layer itself.
    /// </summary>
    public LayerReadyHandler NewLayerReady;
    private ILosSettings _settings;
    private IDataProvider _dataProvider;
    private IUnitDisplay _units;

    /// <summary>
    /// These names are how added and removed layers are recognised, and CreateLayers gives the new
    /// layers exactly these names.
    /// </summary>
    private readonly string MARKER_LAYER = "Frame in Sight";
    private readonly string FRAME_LAYER = "Line of Sight";
    private readonly string MARKER_ICON = @"Icons\rightthendown.png";

    /// <summary>
    /// _settings stays null until OnSettingsChanged runs, and filling the frame layer reads it, so
    /// settings must arrive before that layer is filled.
    /// </summary>
    public LayersObserver(IMediator mediator, IUnitDisplay units)
    {
      _mediator = mediator;
      _mediator.LayerManager.LayerAddedEvent += LayerManager_LayerAddedEvent;
      _mediator.LayerManager.LayerRemovedEvent += LayerManager_LayerRemovedEvent;
      _mediator.StorageInitialized += Mediator_StorageInitialized;
      _units = units;
    }

    /// <summary>
    /// This only removes the layers; their states return to NONE through the layer-removed handler.
    /// </summary>
    private void Mediator_StorageInitialized(object sender, EventArgs e)
    {
      switch (_lsframe)
      {
        case LayerState.ACTIVE:
        case LayerState.FILLED:
          _mediator.LayerManager.Remove(_framesLayer);
          break; 
      }

      switch (_lsMark)
      {
        case LayerState.ACTIVE:
        case LayerState.FILLED:
          _mediator.LayerManager.Remove(_markerLayer);
          break;
      }
    }

    /// <summary>
    /// A REQUESTED state is left untouched, so removing a same-named layer before the requested one
    /// arrives does not cancel the request.
    /// </summary>
    private void LayerManager_LayerRemovedEvent(ILayerManager layermanager, ILayer layer)
    {
      try
      {
        if (layer.Name.Equals(FRAME_LAYER))
        {
          switch (_lsframe)
          {
            case LayerState.ACTIVE:
            case LayerState.FILLED:
              _lsframe = LayerState.NONE;
              break;
          }
        }

        if (layer.Name.Equals(MARKER_LAYER))
        {
          switch (_lsMark)
          {
            case LayerState.ACTIVE:
            case LayerState.FILLED:
              _lsMark = LayerState.NONE;
              break;
          }
        }
      }
      catch (Exception e)
      {
        Console.WriteLine(e);
        _lsframe = LayerState.ERROR;
        _lsMark = LayerState.ERROR;
      }
    }

    /// <summary>
    /// Runs for every added layer. Afterwards a stored provider forces a full update, so a layer
    /// that has just become ACTIVE is filled at once.
    /// </summary>
    private void LayerManager_LayerAddedEvent(ILayerManager layermanager, ILayer layer)
    {
      try
      {
        if (_lsframe == LayerState.REQUESTED && layer.Name.Equals(FRAME_LAYER))
        {
          _lsframe = LayerState.ACTIVE;
          _framesLayer = (IEditLayer)layer;
          
          // The renderer container is disposed after the option has been set on each of its
          // renderers.
          using (var lrc = _mediator.LayerRendererManager.Get(layer))
            lrc.Renderers.ToList().ForEach(lr => lr.SetOption("color-features-by", FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_ALL));

          if (NewLayerReady != null)
          {
            NewLayerReady(this, new LayerReadyEventArgs(LayerType.FRAME, layer as IEditLayer));
          }
        }

        if (_lsMark == LayerState.REQUESTED && layer.Name.Equals(MARKER_LAYER))
        {
          _markerLayer = (IEditLayer)layer;
          _lsMark = LayerState.ACTIVE;
          string path = System.AppDomain.CurrentDomain.BaseDirectory;
          // The icon path is resolved from the application's base directory, not from the working
          // directory.
          string imagePath = Path.Combine(path, MARKER_ICON);

          using (var lrc = _mediator.LayerRendererManager.Get(layer))
            lrc.Renderers.ToList().ForEach(lr => lr.SetOption("layer-icon", imagePath));

          if (NewLayerReady != null)
          {
            NewLayerReady(this, new LayerReadyEventArgs(LayerType.MARKER, layer as IEditLayer));
          }
        }
      }
      catch (Exception e)
      {
        Console.WriteLine(e);
        _lsframe = LayerState.ERROR;
        _lsMark = LayerState.ERROR;
      }

      if (_dataProvider != null)
      {
        UpdateLayers(_dataProvider, true);
      }
    }

    /// <summary>
    /// Layers are removed by name here and their states reset through the removed event. The new
    /// settings are stored even if removal fails. Showing the layers again needs another
    /// CreateLayers call, which requests only NONE states.
    /// </summary>
    internal void OnSettingsChanged(object sender, SettingsChangedEventArgs args)
    {
      try
      {
        switch (_lsMark)
        {
          case LayerState.ACTIVE:
          case LayerState.FILLED:
            _mediator.LayerManager.Remove(_mediator.LayerManager.LayerByName(MARKER_LAYER));
            break;
        }

        switch (_lsframe)
        {
          case LayerState.ACTIVE:
          case LayerState.FILLED:
            _mediator.LayerManager.Remove(_mediator.LayerManager.LayerByName(FRAME_LAYER));
            break;
        }
      }
      catch (Exception e)
      {
        Console.WriteLine(e);
        _lsframe = LayerState.ERROR;
        _lsMark = LayerState.ERROR;
      }
      _settings = args.Settings;
    }

    /// <summary>
    /// Only layers in NONE are requested, so repeated calls add no duplicates while a layer is
    /// pending or shown.
    /// </summary>
    public void CreateLayers()
    {
      if (_mediator.LayerManagerControl == null)
      {
        System.Windows.Forms.MessageBox.Show(
          "The Layer Manager module needs to be activated to export the layers.");
        return;
      }

      try
      {
        if (_lsframe == LayerState.NONE)
        {
          _lsframe = LayerState.REQUESTED;
          var settingsFrame = new MasterMindLayerSettings(LayerExporter.Schema(), new Dictionary<string, string>());
          settingsFrame.Options.Add("name", FRAME_LAYER);
          var providerFrame = LayerDataProviderFactory.Get(_mediator.LayerManager, LayerDataProviderFormat.SKETCH, "", settingsFrame);
          _mediator.LayerManagerControl.Add(providerFrame);
        }

        if (_lsMark == LayerState.NONE)
        {
          _lsMark = LayerState.REQUESTED;
          // The marker layer has a single COLOR column, while the frame layer uses the exporter's
          // schema.
          var colorSchema = new List<KeyValuePair<string, Type>>() { new KeyValuePair<string, Type>("COLOR", typeof(Color))};
          var settingsMarker = new MasterMindLayerSettings(colorSchema, new Dictionary<string, string>());
          settingsMarker.Options.Add("name", MARKER_LAYER);
          var providerMarker = LayerDataProviderFactory.Get(_mediator.LayerManager, LayerDataProviderFormat.SKETCH, "", settingsMarker);
          _mediator.LayerManagerControl.Add(providerMarker);
        }
      }
      catch (Exception e)
      {
        Console.WriteLine(e);
        _lsframe = LayerState.ERROR;
        _lsMark = LayerState.ERROR;
      }
    }

    /// <summary>
    /// The provider is stored only after the update, so the added-layer handler can later force a
    /// full refill from it.
    /// </summary>
    public void OnDataReady(object sender, DataReadyEventArgs args)
    {
      UpdateLayers(args.Provider, false);
      _dataProvider = args.Provider;
    }

    /// <summary>
    /// With force false, the marker layer is updated only when the frame index changed, and the
    /// frame layer only when both line of sight and frames changed.
    /// </summary>
    private void UpdateLayers(IDataProvider prov, bool force)
    {
      //push the Placemarks
      if (prov.FrameIndexDirty || force)
      {
        // The FrameMarkers helper is created once per ACTIVE period and reused for every later
        // update.
        if (_lsMark == LayerState.ACTIVE)
        {
          _lsMark = LayerState.FILLED;
          _frameMarkers = new FrameMarkers(_markerLayer, _units);
        }

        if (_lsMark == LayerState.FILLED)
        {
          // Each list is indexed by frame, and its Item1 is the last frame still in sight. The
          // markers therefore go on the farthest visible frames behind and ahead of the current
          // one.
          _frameMarkers.UpdateBackward(prov.Frames[prov.MaxVisibleFramesAndDistancesReverse[prov.CurrentFrame].Item1]);
          _frameMarkers.UpdateForward(prov.Frames[prov.MaxVisibleFramesAndDistances[prov.CurrentFrame].Item1]);
          _frameMarkers.Invalidate();
        }
      }

      // The frame layer is written only on the step from ACTIVE to FILLED, so later data does not
      // rewrite it until it is removed and created again.
      if (_lsframe == LayerState.ACTIVE)
      {
        if ((prov.LineOfSightDirty && prov.FramesDirty) || force)
        {
          _lsframe = LayerState.FILLED;
          new LayerExporter(prov.Frames, prov.MaxVisibleFramesAndDistances, prov.MaxVisibleFramesAndDistancesReverse,
            _settings.MaxDistance, _units)
          {
            // This is the same eye offset LineOfSight applies: a camera height of 2.5 and a
            // passenger height of 1.5 give -1.
            AltitudeOffsetInMeter = -_settings.CameraHeight + _settings.PassengerHeight
          }.Fill(_framesLayer);
        }
      }
    }
  }
}
