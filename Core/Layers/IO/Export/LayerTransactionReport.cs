/*
 * Collects a transaction's log as an ordered list of text lines, such as reader and writer
 * details, counts and exception text, plus a sticky error flag, and joins them into one text on
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.IO.Export
{
    public class LayerTransactionReport : ILayerTransactionReport
    {
        private bool _error;

        public bool Errors { get { return _error; } }

        /// <summary>
        /// Once set, the flag is never cleared by this class.
        /// </summary>
        public void ErrorOccured()
        {
            _error = true;
        }

        /// <summary>
        /// Lists the reader's EPSG, attribute count and each attribute name with its type name; if
        /// reading these properties throws, the exception is logged instead so reporting never
        /// interrupts a run, though lines already added stay.
        /// </summary>
        public void Add(IFeatureReader reader)
        {
            try
            {
                _messages.Add("Feature Reader ");
                _messages.Add("EPSG :" + reader.Epsg.ToString());
                _messages.Add("Attributes :" + reader.AttributeDefinitions.Count());
                _messages.Add("");
                foreach (var ad in reader.AttributeDefinitions)
                {
                    _messages.Add(ad.Key + " : " + ad.Value.Name);
                }
                _messages.Add("");
            }
            catch (Exception ex)
            {
                Add(ex, "Error reading properties of the Feature Reader");
            }
        }

        public void Add(IFeatureWriter writer)
        {
            try
            {
                _messages.Add("Feature Reader ");
                _messages.Add("EPSG :" + writer.Epsg.ToString());
                _messages.Add("");
            }
            catch (Exception ex)
            {
                Add(ex, "Error reading properties of the Feature Writer");
            }
        }

        public void Add(Exception ex)
        {
            Add(ex, "Exception occured:");
        }

        /// <summary>
        /// A null exception adds nothing, not even the message.
        /// </summary>
        public void Add(Exception e, string message)
        {
            if (e != null)
            {
                _messages.Add(message);
                _messages.Add(e.ToString());
            }
        }

        public void Add(string s)
        {
            if (s != null)
            {
                _messages.Add(s);
            }

        }
        public string Report
        {
            get
            {
                // Lines are appended in the order they were added, each followed by a line break.
                StringBuilder sb = new StringBuilder("Report");

                foreach (var item in _messages)
                {
                    sb.AppendLine(item);
                }
                return sb.ToString();
            }
        }

        private List<string> _messages = new List<string>();
    }
}
