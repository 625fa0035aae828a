/*
 * Keeps the features whose DateTime attribute falls in one half-open interval that begins at a
 * parsed date, matching one DateTimeBin interval.
 */
using System;
using System.Collections.Generic;
using NetTopologySuite.Features;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.Scripting.Splitting.Types
{
    public class DateTimeFilter : IFeatureFilter
    {
        private TimeSpan _span;
        private DateTime _date;
        private string _attribute;

        public DateTimeFilter(string datetime, TimeSpan span, string attribute)
        {
            // Parsing uses the current culture, the same one DateTimeBin uses to turn the interval
            // start into text. A string that does not parse throws here.
            _date = DateTime.Parse(datetime);
            _span = span;
            _attribute = attribute;
        }

        public IEnumerable<Feature> Filter(IEnumerable<Feature> features)
        {
            var list = new List<Feature>();

            foreach (var feature in features)
            {
                try
                {
                    DateTime datetime = (DateTime)(feature.Attributes[_attribute]);
                    if (datetime >= _date && datetime < _date + _span)
                    {
                        list.Add(feature);
                    }
                }
                catch (Exception) { }
            }
            return list;
        }
    }
}
