/*
 * Splits features into consecutive DateTime intervals of BinSize from Start up to Stop and counts
 * the features in each interval. Each non-empty interval is named by the text of its start time.
 * Initial sets Start and Stop from the data, and Filter turns a chosen name back into a
 * DateTimeFilter that covers that one interval.
 */
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces.IO;
using System.ComponentModel;

namespace Core.Layers.Scripting.Splitting.Types
{
    public class DateTimeBin : ISplitType
    {
        [Browsable(false)]
        public string Attribute { get; private set; }
        /// <summary>
        /// Maps each interval start to its feature count; it is rebuilt on every NewLayersNames
        /// call.
        /// </summary>
        private Dictionary<DateTime, int> _bins;

        [Browsable(false)]
        public Type Supports
        {
            get { return typeof(DateTime); }
        }

        public TimeSpan BinSize { get; set; }
        public DateTime Start { get; set; }
        public DateTime Stop { get; set; }

        public Dictionary<string, int> NewLayersNames(ILayer layer, string attribute)
        {
            Attribute = attribute;
            DateTime current = Start;
            _bins = new Dictionary<System.DateTime, int>();
            
            // A BinSize that is not positive builds no bins. Example: Start 1 Jan, Stop 4
            // Jan and BinSize one day give bins for 1, 2 and 3 Jan.
            while (current < Stop && this.BinSize > TimeSpan.Zero)
            {
                _bins.Add(current, 0);
                current += this.BinSize;
            }

            DateTime value;
            foreach (Feature feature in layer.FeatureCollection.Features)
            {
                try
                {
                    // A missing or non-DateTime value fails the unbox, and the feature is skipped
                    // rather than counted.
                    value = (DateTime)(feature.Attributes[attribute]);
                }
                catch (Exception) { continue; }
                
                // A value goes to the first interval where start <= value < start + BinSize. The
                // intervals do not overlap, so at most one matches. Values before Start, or at or
                // after the end of the last interval, fall in none.
                foreach (var bin in _bins)
                {
                    if (value >= bin.Key && value < bin.Key + BinSize)
                    {
                        _bins[bin.Key]++;
                        break;
                    }
                }
            }

            var stringSplits = new Dictionary<string, int>();
            foreach (var bin in _bins)
            {
                if (bin.Value > 0)
                {
                    // Names use the current culture's DateTime text, which DateTimeFilter parses
                    // back with DateTime.Parse. Only intervals holding at least one feature get a
                    // name.
                    stringSplits.Add(bin.Key.ToString(), bin.Value);
                }
            }
            return stringSplits;

        }

        public IFeatureFilter Filter(string id)
        {
            // The id must be one of the names returned by NewLayersNames. BinSize and Attribute
            // must still match that call for the filter to select the same interval.
            return new DateTimeFilter(id, BinSize, Attribute);
        }

        public string Name
        {
            get
            {
                return "DateTime Intervals";
            }
        }

        public void Initial(ILayer layer, string attribute)
        {
            DateTime min = DateTime.MaxValue;
            DateTime max = DateTime.MinValue;
            DateTime value;
            foreach (Feature feature in layer.FeatureCollection.Features)
            {
                try
                {
                    value = ((DateTime)feature.Attributes[attribute]);

                    if (value < min)
                        min = value;
                    if (value > max)
                        max = value;
                }
                catch (Exception ex) { }
            }

            Start = min;
            // Adding one day puts the latest value inside the half-open range. Example: a max of 3
            // Jan 14:00 gives Stop 4 Jan 14:00.
            Stop = max + TimeSpan.FromDays(1);
        }
    }

}
