/*
 * Feeds GeoTIFF files to a road-line detector and, after finalize, puts the detected geometries
 * into a new sketch layer named Roadlines. A small state machine sets the order of the steps.
 * Files are accepted only in READGEOTIFF. finalize moves to CREATE_LAYER and asks the layer
 * factory for the layer. The layer manager's added event, for a layer with that name, moves to
 * FILL_LAYER, and filling ends in DONE. With the progress constructor, a timer asks the detector
 * every five seconds and reports changed completion values until finalize disposes it.
 */
using Core.Layers.Interfaces;
using Core.Visualizers.OrthoProjection.events;
using GeoAPI.Geometries;
using Telviren.Vision.RoadlineDetection;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using System;
using System.Collections.Generic;
using System.Timers;

namespace Core.Visualizers.OrthoProjection.extensions
{
    public class RoadLineDetector : IOrthoProjectionExtension
    {
        private static readonly string ROAD_LINES_LAYER = "Roadlines";

        private IMediator _mediator;
        private Detector _detector;
        private State _state;
        private IEditLayer _layer;
        private Timer _timer;
        private Action<double> _progress;
        private double _percentage;

        /// <summary>
        /// Runs the one-argument constructor first, so the detector and the event subscription
        /// exist before the timer starts.
        /// </summary>
        public RoadLineDetector(IMediator mediator, Action<double>progress):this(mediator)
        {
            _progress = progress;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so progress is called
            // off the UI thread.
            _timer = new Timer(5000);
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }

        /// <summary>
        /// Only FillLayer takes this lock; the timer and addFile calls do not.
        /// </summary>
        private readonly object _detectorLock = new object();

        public RoadLineDetector(IMediator mediator)
        {
            _detector = new Detector();
            _mediator = mediator;
            _state = State.READGEOTIFF;
            _mediator.LayerManager.LayerAddedEvent += LayerManager_LayerAddedEvent;
        }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var cc = _detector.percentageCompleted();
            // Reports only when the value changes, so an idle detector causes no callbacks.
            if (cc != _percentage)
            {
                _percentage = cc;
                _progress.Invoke(_percentage);
            }

        }
        public void outputPath(string path)
        {
            _detector.outputPath(path);
        }


        private enum State
        {
            CREATE_LAYER,
            FINALIZE,
            READGEOTIFF,
            FILL_LAYER,
            DONE,
            LAYER_CREATED,
        }

        /// <summary>
        /// Only CREATE_LAYER and FILL_LAYER do work; every other state, including READGEOTIFF and
        /// FINALIZE, does nothing here.
        /// </summary>
        private void update()
        {
            switch (_state)
            {
                case State.CREATE_LAYER:
                    CreateLayer();
                    break;
                case State.FILL_LAYER:
                    FillLayer();
                    break;
                case State.DONE:
                    break;
                case State.LAYER_CREATED:
                    break;
            }
        }

        private void CreateLayer()
        {
            // Without a layer manager nothing is created and the state stays CREATE_LAYER.
            if (_mediator.LayerManager != null)
            {
                var attribCl = new List<KeyValuePair<string, Type>>()
            {
                new KeyValuePair<string, Type>("Quality", typeof(double))
            };

                DefaultLayerSettings s = new DefaultLayerSettings(attribCl, new Dictionary<string, string>());
                s.Options.Add("name", ROAD_LINES_LAYER);
                var layer = Core.Layers.DataProviders.LayerDataProviderFactory.Get(_mediator.LayerManager, LayerDataProviderFormat.SKETCH, "", s);
                // The state must be LAYER_CREATED before the layer is added, because the
                // added-event handler checks it and may run during Add. The update call that
                // follows does nothing in LAYER_CREATED or DONE.
                _state = State.LAYER_CREATED;
                if (_mediator.LayerManagerControl != null)
                    _mediator.LayerManagerControl.Add(layer);
                update();
            }
        }

        void FillLayer()
        {
            lock (_detectorLock)
            {                
                // DONE is set before the loop, so FillLayer runs at most once.
                _state = State.DONE;
                WKTReader wktreader = new WKTReader();
                // WKT is read with SRID 4326. A geometry that fails to parse or save is written to
                // the console and skipped, and the rest are still committed with one Commit.
                wktreader.DefaultSRID = 4326;
                foreach (var s in _detector.geometryAsWKT())
                {
                    try
                    {
                        IGeometry geom = wktreader.Read(s);
                        var ft = _layer.New(geom);
                        // Every feature gets the fixed Quality value 0.1, matching the attribute
                        // declared in CreateLayer.
                        ft.Attributes.AddAttribute("Quality", 0.1);
                        ft.Save();
                    }
                    catch (Exception ex)
                    {
                       
                        System.Console.WriteLine(ex);
                    }
                }
                _layer.Commit();
            }
        }

        private void LayerManager_LayerAddedEvent(ILayerManager layermanager, ILayer layer)
        {
            try
            {
                // Reacts only while waiting for the layer, and only to one named Roadlines. Any
                // exception here, including one from a null name, is swallowed.
                if (_state == State.LAYER_CREATED && layer.Name.Equals(ROAD_LINES_LAYER))
                {
                    _layer = layer as IEditLayer;
                    _state = State.FILL_LAYER;
                    update();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Acts only from READGEOTIFF, so a later call only disposes the timer. The detector's
        /// finalize runs before update starts creating the layer.
        /// </summary>
        public void finalize()
        {
            switch (_state)
            {
                case State.READGEOTIFF:
                    _state = State.CREATE_LAYER;
                    _detector.finalize();
                    update();
                    break;
                default:
                    break;
            }

            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        internal void OnNewGeotiffUrl(object sender, NewGeotiffUrlEventArgs args)
        {
            // Files that arrive after finalize are ignored.
            if (_state == State.READGEOTIFF)
            {
                Console.WriteLine("Geotiffs");
                _detector.addFile(args.Url.FullName);
            }
        }
    }
}
