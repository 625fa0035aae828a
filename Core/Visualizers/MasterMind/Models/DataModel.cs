/*
 * Holds a track taken from a layer, as parallel lists of vectors and frames, and the forward and
 * reverse line-of-sight results computed from it. Loading a layer or changing settings recomputes
 * those results under one lock and then raises DataReady; the dirty flags tell handlers what
 * changed and are all cleared once the handlers return.
 */
using System;
using System.Collections.Generic;
using Core.Utils.Gis;
using Core.Visualizers.MasterMind.Interfaces;
using Core.Visualizers.MasterMind.Events;
using Core.Utils.Interfaces;
using Core.Layers.Interfaces;

namespace Core.Visualizers.MasterMind.Models
{
    public class DataModel : IDataProvider
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Vectors keep latitude in y and longitude in x, so GetDistance receives latitude first.
        /// </summary>
        private LineOfSight.DistanceFunction _df = new LineOfSight.DistanceFunction((a, b) => Calculations.GetDistance(a.y, a.x, b.y, b.x));
        private IUnitDisplay _unitsDisplay;

        public DataModel(IUnitDisplay unitsDisplay, ILosSettings settings)
        {
           _unitsDisplay = unitsDisplay;
            // Created once; later settings reach it through OnSettingsChanged.
            _losProcessor = new LineOfSight(settings, _df, unitsDisplay);
        }

        private LineOfSight _losProcessor;
        private List<Vector> _locationDataForLineOfSight;
        private List<Tuple<int, double>> _maxVisibleFramesAndDistances;
        private List<Tuple<int, double>> _maxVisibleFramesAndDistancesReverse;
        private List<Frame> _frames;
        public int CurrentFrame { get; set; }



        public List<Vector> LocationDataForLineOfSight { get { return _locationDataForLineOfSight; } }
        public List<Tuple<int, double>> MaxVisibleFramesAndDistances { get { return _maxVisibleFramesAndDistances; } }

        public List<Tuple<int, double>> MaxVisibleFramesAndDistancesReverse { get { return _maxVisibleFramesAndDistancesReverse; } }

        public List<Frame> Frames { get { return _frames; } }

       

        public bool FramesDirty { get; set; }

        public bool LineOfSightDirty { get; set; }

        public bool FrameIndexDirty { get; set; }

        public void SetLayer(ILayer layer)
        {
            lock (_lock)
            {
                FramesDirty = true;
                _locationDataForLineOfSight = new List<Vector>();
                _frames = new List<Frame>();

                foreach (var feature in layer.FeatureCollection.Features)
                {
                    // Vector and frame come from the same coordinate, with Z passed through the
                    // unit display's Transform, so both lists stay aligned by index.
                    _locationDataForLineOfSight.Add(new Vector()
                    {
                        x = feature.Geometry.Coordinate.X,
                        y = feature.Geometry.Coordinate.Y,
                        z = _unitsDisplay.Transform(feature.Geometry.Coordinate.Z)
                    });

                    var frame = new Frame(feature.Geometry.Coordinate.Y, feature.Geometry.Coordinate.X, _unitsDisplay.Transform(feature.Geometry.Coordinate.Z));

                    _frames.Add(frame);
                }

                // Results are recomputed before notifying so handlers never see a new track with
                // old results.
                CalculateLineOfSightData();
                NotifyDataReady();
            }
        }

        public void OnSettingsChanged(object sender, SettingsChangedEventArgs args)
        {
            lock (_lock)
            {
                // PassengerHeight feeds the processor's ViewingHeight.
                _losProcessor.CamHeight = args.Settings.CameraHeight;
                _losProcessor.MaxDistance = args.Settings.MaxDistance;
                _losProcessor.MinDistance = args.Settings.MinDistance;
                _losProcessor.TargetHeight = args.Settings.TargetHeight;
                _losProcessor.ViewingHeight = args.Settings.PassengerHeight;

                CalculateLineOfSightData();
                NotifyDataReady();
            }
        }

        private void CalculateLineOfSightData()
        {
            // Both lists are replaced; LayerExporter later reads their Item2 by frame index.
            _maxVisibleFramesAndDistances = _losProcessor.ProcessSequence(_locationDataForLineOfSight);
            _maxVisibleFramesAndDistancesReverse = _losProcessor.ProcessSequenceReverse(_locationDataForLineOfSight);
            LineOfSightDirty = true;
        }

        public void SetFrameIndex(int index)
        {
            // Runs outside the lock and only flags the index change; results are not recomputed.
            FrameIndexDirty = true;
            CurrentFrame = index;
            NotifyDataReady();
        }

        public event DataReadyHandler DataReady;

        private void NotifyDataReady()
        {
            // Handlers run synchronously; with no subscribers the flags are still cleared, so a
            // change is reported only to handlers attached at that moment.
            if (DataReady != null)
            {
                DataReady(this, new DataReadyEventArgs(this));
            }

            FramesDirty = false;
            LineOfSightDirty = false;
            FrameIndexDirty = false;
        }
    }
}
