using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;

namespace Core.Visualizers.MasterMind {
	/// <summary>
	/// Holds the layer's attribute list and option map; Clone gives a copy that can be changed
	/// without touching this instance.
	/// </summary>
	public class MasterMindLayerSettings : ILayerIOSettings, System.ICloneable {
		/// <summary>
		/// Liste der Attribute die in den Featuretabellen erscheinen sollen
		/// </summary>
		/// <value>Die Attribute Definitionen.</value>
		public List<KeyValuePair<string, System.Type>> AtrributeDefinitions { get; set; }

		/// <summary>
		/// Gets the options.
		/// </summary>
		public IDictionary<string, string> Options { get; set; }

		/// <summary>
		/// Gets the input format.
		/// </summary>
		public EPSG InputFormat { get; set; }

		/// <summary>
		/// Gets the requested output format.
		/// </summary>
		public EPSG OutputFormat { get; set; }

		/// <summary>
		/// Starts with an empty attribute list and keeps the given option map as passed, not
		/// copied.
		/// </summary>
		public MasterMindLayerSettings(IDictionary<string, string> opt) {
			AtrributeDefinitions = new List<KeyValuePair<string, System.Type>>();
			Options = opt;
		}

		/// <summary>
		/// The attributes are copied into a new list; the option map is kept as passed.
		/// </summary>
		public MasterMindLayerSettings(IEnumerable<KeyValuePair<string, System.Type>> attrib, IDictionary<string, string> opt) {
			AtrributeDefinitions = attrib.ToList();
			Options = opt;
		}

		/// <summary>
		/// Keys and values go into new containers, so adding or removing entries on the clone
		/// leaves this instance unchanged. The attribute types are shared.
		/// </summary>
		public object Clone() {
			var l = new List<KeyValuePair<string, System.Type>>();
			// A null attribute list gives the clone an empty list.
			if (AtrributeDefinitions != null) {
				foreach (var item in AtrributeDefinitions) {
					l.Add(new KeyValuePair<string, System.Type>((string)item.Key.Clone(), item.Value));
				}
			}
			// Options is read without a null check here, unlike the attribute list.
			var d = new Dictionary<string, string>();
			foreach (var item in Options) {
				d.Add((string)item.Key.Clone(), (string)item.Value.Clone());
			}
			return new MasterMindLayerSettings(l, d) { InputFormat = InputFormat, OutputFormat = OutputFormat };
		}
	}
}
