/*
 * Shows one ConfigurableGUIControl in a scrolling panel above a row of buttons, and passes the
 * control's requests and the buttons' clicks on to whoever subscribes to the form. The host first
 * calls Init with a layer, a feature and an entity description. Init copies them into the control,
 * attaches the form's forwarding handlers and only then runs the control's own Init. Button and
 * snapshot events reach the host with the form as sender, while measurement and auto-complete
 * requests keep the control's sender, and the recording path request carries a string back from
 * the host to the control. The form's height follows the control's preferred size, and its
 * position is stored in user settings on closing and restored on load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using Core.Visualizers.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using Core.Utils.UserControls.Properties;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Tool window that hosts one ConfigurableGUIControl and re-raises its requests to the host, so
    /// the host subscribes only to this form.
    /// </summary>
    public class ConfigurableGUIForm : Form
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button settingsButton;
        private Button copyButton;
        private Button pasteButton;
        private Button saveButton;
        private Button cancelButton;
        private Panel panel1;
        /// <summary>
        /// The editor itself, created in InitializeComponent. Every pass-through method below calls
        /// it directly, so none of them may run before the constructor has finished.
        /// </summary>
        private ConfigurableGUIControl configurableGUIControl1;
        private Button cloneButton;

        /// <summary>
        /// The private backing event is what gets raised; the public accessor only adds and removes
        /// handlers on it.
        /// </summary>
        private event EventHandler<AutoCompleteValuesRequestedEventArgs> AutoCompleteValuesRequestedEvent;

        public event EventHandler<AutoCompleteValuesRequestedEventArgs> AutoCompleteValuesRequested
        {
            add { AutoCompleteValuesRequestedEvent += value; }
            remove { AutoCompleteValuesRequestedEvent -= value; }
        }

        /// <summary>
        /// Set by Init and handed to the control there. Assigning this property later does not
        /// reach the control.
        /// </summary>
        public EntityDescription EntityDescription { get; set; }
        /// <summary>
        /// Same as EntityDescription: only the value passed to Init is given to the control.
        /// </summary>
        public Feature Feature { get; set; }

        /// <summary>
        /// Each name listed here gets a red text field border in the control.
        /// </summary>
        public HashSet<string> DifferentAttributes { get; set; }

        public object LayerBeingEdited { get; set; }

        public delegate void SnapShotRequestedDelegate(object sender, AttributeDescription ad);

        /// <summary>
        /// Raised by the form's forwarding handler, not by the control, with the form as sender and
        /// the control's AttributeDescription unchanged.
        /// </summary>
        private event SnapShotRequestedDelegate SnapShotRequestedEvent;

        public event SnapShotRequestedDelegate SnapShotRequested
        {
            add { SnapShotRequestedEvent += value; }
            remove { SnapShotRequestedEvent -= value; }
        }

        public delegate void SnapShotClickedDelegate(object sender, AttributeDescription ad);

        private event SnapShotClickedDelegate SnapShotClickedEvent;

        public event SnapShotClickedDelegate SnapShotClicked
        {
            add { SnapShotClickedEvent += value; }
            remove { SnapShotClickedEvent -= value; }
        }

        public delegate void DeleteSnapShotClickedDelegate(object sender, AttributeDescription ad);

        private event DeleteSnapShotClickedDelegate DeleteSnapShotClickedEvent;

        public event DeleteSnapShotClickedDelegate DeleteSnapShotClicked
        {
            add { DeleteSnapShotClickedEvent += value; }
            remove { DeleteSnapShotClickedEvent -= value; }
        }

        public delegate void SnapShotStartNumberChangedDelegate(object sender, int number);

        private event SnapShotStartNumberChangedDelegate SnapShotStartNumberChangedEvent;

        public event SnapShotStartNumberChangedDelegate SnapShotStartNumberChanged
        {
            add { SnapShotStartNumberChangedEvent += value; }
            remove { SnapShotStartNumberChangedEvent -= value; }
        }

        /// <summary>
        /// Unlike the other delegates this one returns a value, so data flows back from the host
        /// through the form into the control.
        /// </summary>
        public delegate string CurrentRecordingPathRequestedDelegate();

        private event CurrentRecordingPathRequestedDelegate CurrentRecordingPathRequestedEvent;

        public event CurrentRecordingPathRequestedDelegate CurrentRecordingPathRequested
        {
            add { CurrentRecordingPathRequestedEvent += value; }
            remove { CurrentRecordingPathRequestedEvent -= value; }
        }

        /// <summary>
        /// Returns null when nothing is subscribed. With several subscribers, the caller gets only
        /// the last handler's return value.
        /// </summary>
        private string configurableGUIControl1_CurrentRecordingPathRequested()
        {
            return CurrentRecordingPathRequestedEvent?.Invoke();
        }

        /// <summary>
        /// Call once per form instance. Each call attaches every control handler again, so a second
        /// call would forward each request twice.
        /// </summary>
        public void Init(ILayer layer, Feature feature, EntityDescription ed)
        {
            // Keeping these on the form lets subscribers read them from the form, which is the
            // sender of the save and button events.
            EntityDescription = ed;
            Feature = feature;

            // DifferentAttributes must be set before Init to take effect. When it is null, the
            // control's border colours are left as they were.
            if (DifferentAttributes != null)
            {
                // A fresh dictionary replaces any earlier colours, so only the names in the
                // current set are marked.
                configurableGUIControl1.TextfieldBorderColor = new Dictionary<string, Color>();

                // A HashSet holds no duplicate names, so adding each name to the dictionary cannot
                // hit an existing key.
                foreach (var attr in DifferentAttributes)
                {
                    configurableGUIControl1.TextfieldBorderColor.Add(attr, Color.Red);
                }
            }
            configurableGUIControl1.EntityDescription = ed;
            configurableGUIControl1.Feature = feature;
            configurableGUIControl1.Layer = layer;
            // The control's save goes through the handler that also closes the form, so saving
            // from inside the control also ends the edit.
            configurableGUIControl1.SaveButtonClicked += configurableGUIControl1_CloseClicked;
            // Copy, paste and settings clicks inside the control raise the same form events as the
            // button row, and both report the form as sender.
            configurableGUIControl1.CopyButtonClicked += configurableGUIControl1_CopyClicked;
            configurableGUIControl1.PasteButtonClicked += configurableGUIControl1_PasteClicked;
            configurableGUIControl1.SettingsButtonClicked += configurableGUIControl1_SettingsClicked;
            // The form's height is driven only by this event, see
            // configurableGUIControl1_PreferredSizeChanged.
            configurableGUIControl1.PreferredSizeChanged += configurableGUIControl1_PreferredSizeChanged;
            configurableGUIControl1.AutoCompleteValuesRequested +=
                configurableGUIControl1_AutoCompleteValuesRequested;
            configurableGUIControl1.SnapShotRequested += configurableGUIControl1_SnapShotRequested;
            configurableGUIControl1.SnapShotClicked += configurableGUIControl1_SnapShotClicked;
            configurableGUIControl1.DeleteSnapShotClicked += configurableGUIControl1_DeleteSnapShotClicked;
            configurableGUIControl1.SnapShotStartNumberChanged +=
                configurableGUIControl1_SnapShotStartNumberChanged;
            // The form only passes the request on. A geometry reaches the control later, through
            // SupplyMeasurement.
            configurableGUIControl1.MeasurementRequested += configurableGUIControl1_MeasurementRequested;
            configurableGUIControl1.CurrentRecordingPathRequested +=
                configurableGUIControl1_CurrentRecordingPathRequested;
            // Runs last, so the control builds its fields with the description, feature, layer,
            // borders and all handlers already in place.
            configurableGUIControl1.Init();
        }

        private void configurableGUIControl1_MeasurementRequested(object sender, MeasurementRequestedEventArgs e)
        {
            // Passes the control's sender through unchanged. The snapshot events instead report
            // this form as sender.
            MeasurementRequestedEvent?.Invoke(sender,e);
        }

        private void configurableGUIControl1_PreferredSizeChanged(object sender,
            ConfigurableGUIControl.PreferredSizeChangedEventArgs e)
        {
            // Adds 100 pixels for the button row and the window chrome around the editor. For
            // example, content 400 high gives 500.
            var newHeight = e.Size.Height + 100;
            
            // Screen.FromControl picks the monitor that shows the largest part of the form, so the
            // cap follows the monitor the window is on.
            var screen = Screen.FromControl(this);
            // Caps the height at 50 pixels under the screen height. On a 768-pixel screen the
            // maximum is 718, so content 900 high gives 718, not 1000, and the panel scrolls
            // instead.
            Height = System.Math.Min(screen.Bounds.Height - 50, newHeight);
        }

        private void configurableGUIControl1_AutoCompleteValuesRequested(object sender,
            AutoCompleteValuesRequestedEventArgs e)
        {
            // The original sender is kept so the host can tell which control asked for
            // auto-complete values.
            AutoCompleteValuesRequestedEvent?.Invoke(sender, e);
        }

        private void configurableGUIControl1_SnapShotStartNumberChanged(object sender, int number)
        {
            // Reports this form as sender, so the host can tell which editor window changed the
            // number.
            SnapShotStartNumberChangedEvent?.Invoke(this, number);
        }

        private void configurableGUIControl1_SnapShotClicked(object sender, AttributeDescription ad)
        {
            SnapShotClickedEvent?.Invoke(this, ad);
        }

        private void configurableGUIControl1_DeleteSnapShotClicked(object sender, AttributeDescription ad)
        {
            DeleteSnapShotClickedEvent?.Invoke(this, ad);
        }

        private void configurableGUIControl1_SnapShotRequested(object sender, AttributeDescription ad)
        {
            SnapShotRequestedEvent?.Invoke(this, ad);
        }

        /// <summary>
        /// The host's save handlers run before Close. Close then raises OnClosing, which stores the
        /// window position.
        /// </summary>
        private void configurableGUIControl1_CloseClicked(object sender, EventArgs e)
        {
            SaveButtonClicked?.Invoke(this, e);
            Close();
        }

        private void configurableGUIControl1_CopyClicked(object sender, EventArgs e)
        {
            CopyButtonClicked?.Invoke(this, e);
        }

        private void configurableGUIControl1_PasteClicked(object sender, EventArgs e)
        {
            PasteButtonClicked?.Invoke(this, e);
        }

        private void configurableGUIControl1_SaveClicked(object sender, EventArgs e)
        {
            SaveButtonClicked?.Invoke(this, e);
        }

        private void configurableGUIControl1_SettingsClicked(object sender, EventArgs e)
        {
            SettingsButtonClicked?.Invoke(this,e);
        }

        /// <summary>
        /// Passes straight through to the control, which interprets registeredName and newOnly.
        /// </summary>
        public void AddAutoFillMethod(string registeredName, AutoFillMethodDelegate method, bool newOnly)
        {
            configurableGUIControl1.AddAutoFillMethod(registeredName, method, newOnly);
        }

        /// <summary>
        /// Returns false instead of throwing if the control is not there.
        /// </summary>
        public bool IsMeasuring
        {
            get { return configurableGUIControl1 != null && configurableGUIControl1.IsMeasuring; }
        }


        /// <summary>
        /// Raised both by the form's Save button and by the control's own save, and each time the
        /// form then closes.
        /// </summary>
        public event EventHandler SaveButtonClicked;
        /// <summary>
        /// Raised only by the Cancel button in the button row.
        /// </summary>
        public event EventHandler CancelButtonClicked;

        public event EventHandler CopyButtonClicked;

        public event EventHandler PasteButtonClicked;

        public event EventHandler SettingsButtonClicked;

        /// <summary>
        /// Raised only by the Clone button. The form does nothing else on clone and stays open.
        /// </summary>
        public event EventHandler CloneClicked;
        private event EventHandler<MeasurementRequestedEventArgs> MeasurementRequestedEvent;

        public event EventHandler<MeasurementRequestedEventArgs> MeasurementRequested
        {
            add { MeasurementRequestedEvent += value; }
            remove { MeasurementRequestedEvent -= value; }
        }

        /// <summary>
        /// Passes through to the control, which writes the snapshot name into the field for that
        /// attribute.
        /// </summary>
        public void SetValue(AttributeDescription ad, string snapshotName)
        {
            configurableGUIControl1.SetValue(ad, snapshotName);
        }

        /// <summary>
        /// Passes the list through to the control unchanged.
        /// </summary>
        public void UpdateAttributeDescriptionValue(List<AttributeDescription> attribs)
        {
            configurableGUIControl1.UpdateAttributeDescriptionValue(attribs);
        }

        /// <summary>
        /// The host sees the save before the form closes, while the control still holds the edited
        /// values.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            SaveButtonClicked?.Invoke(this, e);
            Close();
        }

        /// <summary>
        /// Cancel only notifies and closes; nothing is written back here.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            CancelButtonClicked?.Invoke(this, e);
            Close();
        }

        /// <summary>
        /// Copy and paste only notify the host. Unlike Save and Cancel they leave the form open.
        /// </summary>
        private void pasteButton_Click(object sender, EventArgs e)
        {
            PasteButtonClicked?.Invoke(this, e);
        }

        private void copyButton_Click(object sender, EventArgs e)
        {
            CopyButtonClicked?.Invoke(this, e);
        }

        private void settingsButton_Click(object sender, EventArgs e)
        {
            SettingsButtonClicked?.Invoke(this, e);
        }

        public ConfigurableGUIForm()
        {
            // Builds the layout and the control. Init must still be called afterwards, because the
            // control has no description, feature or layer until then.
            InitializeComponent();
        }

        /// <summary>
        /// Attached to Load in InitializeComponent, so it runs once when the form is first shown.
        /// </summary>
        private void ConfigurableGUIForm_Load(object sender, EventArgs e)
        {
            // Point.Empty means no position has been stored yet, so the designer location is kept.
            // A window last closed exactly at (0,0) is therefore not restored there. StartPosition
            // is Manual, so a stored Location is used as is.
            if (Settings.Default.ConfigurableGUIFormPosition != Point.Empty)
            {
                Location = Settings.Default.ConfigurableGUIFormPosition;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The position is saved before base.OnClosing runs. It is stored even if a Closing
            // handler then cancels the close.
            Settings.Default.ConfigurableGUIFormPosition = Location;
            // Writes the user settings out on every close, so the position is still there after
            // the application restarts.
            Settings.Default.Save();

            // Raises the Closing event to any other handlers after the position has been stored.
            base.OnClosing(e);
        }

        private void cloneButton_Click(object sender, EventArgs e)
        {
            // The form's own Clone button is the only source of this event.
            CloneClicked?.Invoke(this, e);
        }

        /// <summary>
        /// Delivers a geometry to the control, normally in answer to a MeasurementRequested event.
        /// </summary>
        public void SupplyMeasurement(IGeometry geometry)
        {
            configurableGUIControl1.SupplyMeasurement(geometry);
        }

        /// <summary>
        /// When disposing is false, only the base class runs. The base Form disposes the child
        /// controls, including the editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a one-column table. Row 0 takes all the remaining height and holds the
        /// auto-scrolling panel with the editor, and row 1 is a fixed 47 pixels for the buttons.
        /// The flow panel places the buttons left to right in the order they are added (Settings,
        /// Clone, Copy, Paste, Cancel, Save), so their Location values are replaced by the flow.
        /// The form is a sizable, topmost tool window that does not show in the taskbar. Its start
        /// position is Manual, so the Load handler can place it.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            settingsButton = new Button();
            copyButton = new Button();
            pasteButton = new Button();
            saveButton = new Button();
            cancelButton = new Button();
            cloneButton = new Button();
            panel1 = new Panel();
            configurableGUIControl1 = new ConfigurableGUIControl();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();

            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 1);
            tableLayoutPanel1.Controls.Add(panel1, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 47F));
            tableLayoutPanel1.Size = new Size(583, 523);
            tableLayoutPanel1.TabIndex = 3;

            flowLayoutPanel1.Controls.Add(settingsButton);
            flowLayoutPanel1.Controls.Add(cloneButton);
            flowLayoutPanel1.Controls.Add(copyButton);
            flowLayoutPanel1.Controls.Add(pasteButton);
            flowLayoutPanel1.Controls.Add(cancelButton);
            flowLayoutPanel1.Controls.Add(saveButton);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(3, 479);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(577, 41);
            flowLayoutPanel1.TabIndex = 3;

            settingsButton.Image = Resources.gear;
            settingsButton.ImageAlign = ContentAlignment.MiddleLeft;
            settingsButton.Location = new Point(3, 3);
            settingsButton.Name = "settingsButton";
            settingsButton.Size = new Size(90, 33);
            settingsButton.TabIndex = 0;
            settingsButton.Text = "    Settings";
            settingsButton.UseVisualStyleBackColor = true;
            settingsButton.Click += settingsButton_Click;

            copyButton.Image = Resources.clipboard_add;
            copyButton.ImageAlign = ContentAlignment.MiddleLeft;
            copyButton.Location = new Point(233, 3);
            copyButton.Name = "copyButton";
            copyButton.Size = new Size(90, 33);
            copyButton.TabIndex = 1;
            copyButton.Text = "    Copy";
            copyButton.UseVisualStyleBackColor = true;
            copyButton.Click += copyButton_Click;

            pasteButton.Image = Resources.paste;
            pasteButton.ImageAlign = ContentAlignment.MiddleLeft;
            pasteButton.Location = new Point(348, 3);
            pasteButton.Name = "pasteButton";
            pasteButton.Size = new Size(90, 33);
            pasteButton.TabIndex = 2;
            pasteButton.Text = "    Paste";
            pasteButton.UseVisualStyleBackColor = true;
            pasteButton.Click += pasteButton_Click;

            saveButton.Image = Resources.floppy_disk_edit;
            saveButton.ImageAlign = ContentAlignment.MiddleLeft;
            saveButton.Location = new Point(463, 3);
            saveButton.Name = "saveButton";
            saveButton.Size = new Size(90, 33);
            saveButton.TabIndex = 3;
            saveButton.Text = "    Save";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += saveButton_Click;

            cancelButton.Image = Resources.delete;
            cancelButton.ImageAlign = ContentAlignment.MiddleLeft;
            cancelButton.Location = new Point(463, 3);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(90, 33);
            cancelButton.TabIndex = 3;
            cancelButton.Text = "    Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += cancelButton_Click;

            cloneButton.Image = Resources.element_copy;
            cloneButton.ImageAlign = ContentAlignment.MiddleLeft;
            cloneButton.Location = new Point(118, 3);
            cloneButton.Name = "cloneButton";
            cloneButton.Size = new Size(90, 33);
            cloneButton.TabIndex = 4;
            cloneButton.Text = "    Clone";
            cloneButton.UseVisualStyleBackColor = true;
            cloneButton.Click += cloneButton_Click;

            panel1.AutoScroll = true;
            panel1.AutoSize = true;
            panel1.Controls.Add(configurableGUIControl1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(3, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(577, 470);
            panel1.TabIndex = 4;

            configurableGUIControl1.AutoScroll = true;
            configurableGUIControl1.AutoSize = true;
            configurableGUIControl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            configurableGUIControl1.BackColor = SystemColors.Control;
            configurableGUIControl1.Dock = DockStyle.Fill;
            configurableGUIControl1.EntityDescription = null;
            configurableGUIControl1.Feature = null;
            configurableGUIControl1.Layer = null;
            configurableGUIControl1.Location = new Point(0, 0);
            configurableGUIControl1.MinimumSize = new Size(100, 100);
            configurableGUIControl1.Name = "configurableGUIControl1";
            configurableGUIControl1.Size = new Size(577, 470);
            configurableGUIControl1.SnapShotStartNumber = 0;
            configurableGUIControl1.TabIndex = 0;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(583, 523);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "ConfigurableGUIForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "ConfigurableGUIForm";
            TopMost = true;
            Load += ConfigurableGUIForm_Load;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
