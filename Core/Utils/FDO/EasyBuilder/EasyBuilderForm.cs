/*
 * A Windows Forms dialog that walks the user step by step through an FDO data source: choose a
 * provider, open a connection with the string in the text box, list its schemas, choose a schema
 * to list its feature classes, choose a class to list its properties, then pass the connection and
 * class to the map. The steps share state through fields: Connect sets _connection, UpdateSchema
 * sets _schemaCollection, the feature-class button sets _schema and the property button sets
 * _featureClass. Each button reads the field set by the step before it, so the buttons are meant
 * to be pressed in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
//FDO import
using OSGeo.FDO;

using OSGeo.FDO.Connections;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Geometry;
//Sharpmap's import

using Core.Maps.SMap;
namespace Core.Utils.FDO.EasyBuilder
{
    public partial class EasyBuilderForm : Form
    {
        /// <summary>
        /// Set from outside the form; only query_button_Click reads it.
        /// </summary>
        public SharpMapControl Map { get; set; }
        private string _url;
        List<string> _providerNames;
        List<string> _featureClasses;
        /// <summary>
        /// Replaced on every Connect call; Disconnect and Add Layer act on whichever connection was
        /// created last.
        /// </summary>
        IConnection _connection;
        FeatureSchema _schema;
        FeatureClass _featureClass;

        /// <summary>
        /// Set from Open(), and reset to Closed when a connection attempt throws, so it never keeps
        /// the state of the previous connection.
        /// </summary>
        ConnectionState _connState;

        /// <summary>
        /// Filled by UpdateSchema; getFeatures_button_Click returns early while it is still null.
        /// </summary>
        FeatureSchemaCollection _schemaCollection;
        public EasyBuilderForm()
        {
            InitializeComponent();
            // Providers are loaded in the constructor so the provider list is filled before the
            // form is shown.
            UpdateProviders();
        }

        private void connect_Click(object sender, EventArgs e)
        {
            _url = url_textbox.Text;
            // Schemas are listed only after a successful open, because UpdateSchema runs a command
            // on _connection.
            if(Connect())
            UpdateSchema();
            
        }

        private bool Connect()
        {
            try
            {
                // The items are the provider names bound by SetProvidersToSelect, so the selected
                // item is passed to CreateConnection unchanged.
                string provName = provider_combobox.SelectedItem as string;
                IConnectionManager connmanager = FeatureAccessManager.GetConnectionManager();
                _connection = connmanager.CreateConnection(provName);

                // The text box holds the whole key=value connection string, such as the default
                // FeatureServer entry, and it is passed as typed.
                _connection.ConnectionString = url_textbox.Text;
                _connState = _connection.Open();
            }
            catch (Exception e) { Console.WriteLine(e); _connState = ConnectionState.ConnectionState_Closed; }
            // If CreateConnection or Open throws, _connState is reset to Closed, so this check
            // fails.
            if(_connState != ConnectionState.ConnectionState_Open)
            {
                MessageBox.Show("Can't Connect to the feature source");
                return false;
            }

            MessageBox.Show("Connect to the feature source");
            return true;

        }

        private void UpdateProviders()
        {
            ProviderCollection provs;
            try
            {
                IProviderRegistry registry = FeatureAccessManager.GetProviderRegistry();
                provs = registry.GetProviders();
            }
            catch (Exception e) { MessageBox.Show(e.ToString()); return; }

            // With zero providers, _providerNames stays null and the combo box stays empty.
            if (provs.Count > 0)
            {
                _providerNames = new List<string>();
                foreach (Provider prov in provs)
                {
                    _providerNames.Add(prov.Name);
                }
                SetProvidersToSelect(_providerNames);
            }
        }
        public void SetProvidersToSelect(List<string> providers)
        {
            if (providers == null || providers.Count == 0)
                return;

            // Off the UI thread, the method queues itself onto the form's thread with BeginInvoke
            // and returns; on the second call InvokeRequired is false, so the list gets bound.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(()=>
                    {
                        SetProvidersToSelect(providers);
                    }
                    ));
                return;
            }
            provider_combobox.DataSource = providers;
            
        }

        public void UpdateSchema()
        {
            try
            {
                // The cast relies on the provider returning an IDescribeSchema for the
                // DescribeSchema command type; a failure is caught below.
                IDescribeSchema describeSchema = (IDescribeSchema)_connection.CreateCommand(CommandType.CommandType_DescribeSchema);
                _schemaCollection = describeSchema.Execute();
                
            }
            catch (Exception e) { MessageBox.Show(e.ToString()); return; }
            
            // An empty collection leaves schema_box showing whatever list it was bound to before.
            if (_schemaCollection.Count > 0)
            {
                _featureClasses = new List<string>();
                foreach (FeatureSchema s in _schemaCollection)
                {
                    // Despite the field's name, each entry here is a schema name.
                    _featureClasses.Add(s.Name);
                }
                SetSchemaToSelect(_featureClasses);
            }
        }
        public void SetSchemaToSelect(List<string> schemas)
        {
            if (schemas == null || schemas.Count == 0)
                return;

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    SetSchemaToSelect(schemas);
                }
                    ));
                return;
            }
            schema_box.DataSource = schemas;
            
        }

        private void Disconnect_button_Click(object sender, EventArgs e)
        {
            try
            {
                // _connection and _connState are left unchanged after closing.
                _connection.Close();

            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
            }

        private void getFeatures_button_Click(object sender, EventArgs e)
        {
            string selectedschema = schema_box.SelectedItem as string;
            if (_schemaCollection == null)
                return;
            foreach (FeatureSchema s in _schemaCollection)
            {
                // Schemas are matched by name and the first match wins because of the break; a
                // null selection matches nothing, so _schema keeps its earlier value.
                if (s.Name.Equals(selectedschema))
                {
                    _schema = s;
                    List<string> names = new List<string>();
                    foreach (FeatureClass c in s.Classes)
                    {
                        names.Add(c.Name);
                    }
                    featureclass_combo.DataSource = names;
                    break;
                }
            }
        }

        private void prop_button_Click(object sender, EventArgs e)
        {
            string selected =featureclass_combo.SelectedItem as string;
            try
            {
                // With no break here, the last class that matches the name wins; if _schema is
                // null, the exception is caught and shown.
                foreach (FeatureClass c in _schema.Classes)
                {
                    if (c.Name.Equals(selected))
                    {
                        _featureClass = c;
                        List<string> names = new List<string>();
                        foreach (PropertyDefinition d in c.Properties)
                        {
                            // Each entry reads "name : runtime type name", so the kind of property
                            // definition appears after the colon.
                            names.Add(d.Name + " : "+d.GetType().ToString());
                        }
                        propbox.DataSource = names;
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
       
        }

        private void schema_box_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void query_button_Click(object sender, EventArgs e)
        {
            // Passes the connection from the last Connect and the class last chosen through Get
            // Properties.
            Map.AddFdoLayer(_connection, _featureClass);
          }

      
    }
}
