/*
 * User control for configuring a layer split. The context reports the source layer, and that
 * layer's attribute names fill the property list. Choosing an attribute narrows the split types to
 * those whose Supports equals the attribute's type, and the chosen split type is shown in the
 * property grid for editing. "Initial" lets the split type derive its range from the data. "Setup"
 * counts the groups, lets the user pick which to keep in a dialog, and writes the result into the
 * context's settings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using ObneNex.Interfaces;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.Scripting.Splitting
{
    public partial class SplitLayerScriptGUI : UserControl
    {
        private ILayerScriptConfigurationGUISetupContext _context = null;
        private SplitLayerScriptSettings _layerScriptSettings = null;
        private ILayer _layer;

        /// <summary>
        /// One instance of each split type lives as long as the control, so values edited in the
        /// grid survive switching between attributes.
        /// </summary>
        List<ISplitType> _splitTypes = new List<ISplitType>() { new DefaulStringSplit(), new Types.NumericalBin<int, Types.BinPolicies>(),
        new Types.NumericalBin<short, Types.BinPolicies>(), new Types.NumericalBin<float, Types.BinPolicies>(), new Types.NumericalBin<double, Types.BinPolicies>(), 
        new Types.NumericalBin<decimal, Types.BinPolicies>(), new Types.DateTimeBin(), new Types.GeometryTypeSplit()};
        
        public SplitLayerScriptGUI()
        {
            init();
        }

        public SplitLayerScriptGUI(ILayerScriptConfigurationGUISetupContext context)
        {
            _context = context;
            _layerScriptSettings = (SplitLayerScriptSettings)context.Settings;
            context.SourceLayerChanged += new SourceLayerChanged(context_SourceLayerChanged);
            init();
        }

        private void context_SourceLayerChanged(ILayer args)
        {
            _layer = args;

            if (_layer == null || _layer.AttributeDefinitions == null)
                return;

            comboBoxProperty.DataSource = (from x in args.AttributeDefinitions select x.Key).ToList();
        }

        public void init()
        {
            InitializeComponent();
        }

        private void comboBoxProperty_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            try
            {
                var name = comboBoxProperty.Text;
                // Before any source layer has been reported, _layer is null. The exception this
                // causes is swallowed by the catch below, and the split type list is left as it
                // was.
                var type = (from x in _layer.AttributeDefinitions where x.Key == name select x.Value).FirstOrDefault();
                comboBoxSplitType.DisplayMember = "Name";
                var items = _splitTypes.Where(x => x.Supports == type).ToList();
                
                if (items.Count == 0)
                    propertyGrid1.SelectedObject = null;

                comboBoxSplitType.DataSource = items;
            }
            catch (Exception ex)
            {
            }
        }

        private void comboBoxSplitType_SelectedIndexChanged(object sender, EventArgs e)
        {
            propertyGrid1.SelectedObject = comboBoxSplitType.SelectedItem;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            var type = (ISplitType)propertyGrid1.SelectedObject;
            if (type != null)
            {
                // Counting uses the attribute currently shown in the property list. For
                // NumericalBin this call also rebuilds the bins that its Filter looks up later.
                var list = type.NewLayersNames(this._layer, comboBoxProperty.Text);

                var form = new NewSplitLayerForm(list, type);
                
                form.ShowDialog();

                if (form.Accept)
                {
                    BeginSplit(form.Layers);
                }
            }
        }

        private void BeginSplit(List<string> list)
        {
            // These writes go to the object taken from context.Settings. The split type stored is
            // the same instance on which NewLayersNames just ran, so it still holds any bins built
            // there.
            _layerScriptSettings.SplitLayers = list;
            _layerScriptSettings.Mediator = _context.Mediator;
            _layerScriptSettings.SplitType = (ISplitType)propertyGrid1.SelectedObject;
        }

        private void buttonInitial_Click(object sender, EventArgs e)
        {
            if (propertyGrid1.SelectedObject == null)
                return;
            ((ISplitType)propertyGrid1.SelectedObject).Initial(_layer, comboBoxProperty.Text);
            // Reassigning the selected object makes the grid show it again, so the Start and Stop
            // just set by Initial appear.
            propertyGrid1.SelectedObject = (ISplitType)propertyGrid1.SelectedObject;
        }

        
    }
}
