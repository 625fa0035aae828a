/*
 * One class serves two roles. A configured instance with Start, Stop and BinSize splits a numeric
 * attribute into equal half-open bins. Each bin it creates is itself a NumericalBin that holds its
 * bounds in _lhs and _rhs and acts as the feature filter for that bin. NewLayersNames builds and
 * counts the bins and keeps the non-empty ones under the text of their start. Filter(string) later
 * returns one of these bins, so it needs a prior NewLayersNames call on the same instance. All
 * arithmetic on T goes through the policy type.
 */
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.Scripting.Splitting.Types
{
    public class NumericalBin<T, PolicyImplementation> : ISplitType, IFeatureFilter where PolicyImplementation : INumericalBinPolicy<T>, new() 
    {
        [Browsable(false)]
        public string Attribute { get; private set; }
        /// <summary>
        /// Bounds of a bin instance. In the configured instance they keep the values of T's
        /// default.
        /// </summary>
        private T _lhs;
        private T _rhs;
        private INumericalBinPolicy<T> _policy;
        /// <summary>
        /// Non-empty bins from the last NewLayersNames call, keyed by the same start text that was
        /// returned to the caller.
        /// </summary>
        private Dictionary<string, NumericalBin<T, PolicyImplementation>> _bins;

        public NumericalBin()
        {
            _policy = new PolicyImplementation();
        }

        public NumericalBin(T lhs, T rhs) : this()
        {
            _lhs = lhs;
            _rhs = rhs;
            Start = _lhs;
            Stop = _rhs;
        }

        public IFeatureFilter Filter(string id)
        {
            // _bins exists only once NewLayersNames has run. An id that is not one of its names
            // returns null.
            if (_bins.ContainsKey(id))
                return _bins[id];

            return null;
        }

        private bool Within(T middle)
        {
            return _policy.Within(_lhs, middle, _rhs);
        }

        [Browsable(false)]
        public Type Supports
        {
            get { return typeof(T); }
        }

        
        public Dictionary<string, int> NewLayersNames(ILayer layer, string attribute)
        {
            Attribute = attribute;
            var map = new Dictionary<NumericalBin<T, PolicyImplementation>, int>();

            T current = Start;
            NumericalBin<T, PolicyImplementation> tmp;

            // Within(current, current, Stop) means current < Stop. Example: Start 0, Stop 25 and
            // BinSize 10 give [0,10), [10,20) and [20,30). A BinSize that is not positive builds
            // no bins.
            while (_policy.Within(current, current, Stop) && _policy.CompareTo(BinSize, default(T)) > 0)
            {
                tmp = new NumericalBin<T, PolicyImplementation>(current, _policy.Add(current, BinSize));
                map.Add(tmp, 0);
                tmp.Attribute = attribute;
                current = _policy.Add(current, BinSize);
            }

            
            T value;
            foreach (Feature feature in layer.FeatureCollection.Features)
            {
                try
                {
                    // The unbox needs the exact type T. For example, a boxed int attribute read by
                    // NumericalBin<double, ...> throws, and the feature is skipped.
                    value = (T)(feature.Attributes[attribute]);
                    // The bins are disjoint, so the first match is the only one. Values below
                    // Start, or at or past the end of the last bin, are counted in no bin.
                    foreach (var k in map)
                    {
                        if (k.Key.Within(value))
                        {
                            map[k.Key]++;
                            break;
                        }
                    }
                    
                    
                }
                catch (Exception ex) { }
            }

            var stringSplits = new Dictionary<string, int>();
            _bins = new Dictionary<string, NumericalBin<T, PolicyImplementation>>();
            foreach (var bin in map)
            {
                if (bin.Value > 0)
                {
                    // Example: bins [0,10), [10,20) and [20,30) with counts 4, 0 and 2 return
                    // {"0": 4, "20": 2}.
                    stringSplits.Add(bin.Key.Start.ToString(), bin.Value);
                    _bins.Add(bin.Key.Start.ToString(), bin.Key);
                }
            }
            return stringSplits;
        }

        [Browsable(false)]
        public string Name
        {
            get { return "Numberical Bins"; }
        }

        public T Start { get; set; }
        public T Stop { get; set; }
        public T BinSize { get; set; }

        public IEnumerable<Feature> Filter(IEnumerable<Feature> features)
        {
            var list = new List<Feature>();

            T value;
            foreach (var feature in features)
            {
                try
                {
                    // NewLayersNames set Attribute on this bin, so the filter reads the same
                    // attribute that was counted.
                    value = (T)(feature.Attributes[Attribute]);
                    if (Within(value))
                    {
                        list.Add(feature);
                    }
                }
                catch (Exception ex) { }
            }
            return list;
        }

        public void Initial(ILayer layer, string attribute)
        {

            T min = _policy.MaxValue();
            T max = _policy.MinValue();
            T value;
            foreach (Feature feature in layer.FeatureCollection.Features)
            {
                try
                {
                    value = ((T)feature.Attributes[attribute]);
                    
                    // Starting from the opposite extremes, min and max track the smallest and
                    // largest readable values. Example: the values 3, 17 and 9 give Start 3 and,
                    // through IncreaseBoundry, Stop 18.
                    if(_policy.CompareTo(value, min) == -1)
                        min = value;
                    if (_policy.CompareTo(value, max) == 1)
                        max = value;
                }
                catch (Exception ex) { }
            }

            Start = min;
            Stop = _policy.IncreaseBoundry(max);
        }


    }
}
