/*
 * Builds a WinForms editing form at runtime from an entity description: each attribute gets a
 * label, an input control chosen by its type and a checkbox, laid out in rows and spread over tab
 * pages when the attributes fall into two or more categories. Edits in the input controls are
 * written straight back into the attribute description held in each control's Tag. A dictionary
 * maps descriptions to controls, so UpdateAttributeDescriptionValue and SetValue can push values
 * back in later. Snapshot, measurement, attachment and auto-complete work is handed to the host
 * through events, and auto-fill through registered methods; EntityDescription, fill methods and
 * event handlers must be in place before Init, since CreateGUI reads them all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using NetTopologySuite.Features;
using ObneNex.Interfaces;
using GeoAPI.Geometries;
using Core.Layers.Interfaces;
using Core.Utils.Types;

namespace Core.Utils.UserControls
{
	public class ConfigurableGUIControl : UserControl
	{
		public delegate void SnapShotRequestedDelegate(object sender, AttributeDescription ad);
		public delegate void SnapShotClickedDelegate(object sender, AttributeDescription ad);
		public delegate void DeleteSnapShotClickedDelegate(object sender, AttributeDescription ad);
		public delegate void SnapShotStartNumberChangedDelegate(object sender, int number);
		public delegate string CurrentRecordingPathRequestedDelegate();
		/// <summary>
		/// Private backing events: the public SnapShotRequested and SnapShotClicked accessors add
		/// and remove handlers here, and the snapshot handlers below raise them.
		/// </summary>
		private event SnapShotRequestedDelegate SnapShotRequestedEvent;
		private event SnapShotClickedDelegate SnapShotClickedEvent;
		public event EventHandler SaveButtonClicked;
		public event EventHandler CopyButtonClicked;
		public event EventHandler PasteButtonClicked;
		public event EventHandler SettingsButtonClicked;
		private event EventHandler<MeasurementRequestedEventArgs> MeasurementRequestedEvent;
		private event EventHandler<AttributeControlCreatedEventArgs> AttributeControlCreatedEvent;
		/// <summary>
		/// Keyed by attribute display name; CreateGUI applies the matching colour to the label's
		/// background.
		/// </summary>
		public Dictionary<string, Color> TextfieldBorderColor { get; set; }

		public class PreferredSizeChangedEventArgs : EventArgs
		{
			public Size Size { get; private set; }
			public PreferredSizeChangedEventArgs(Size size)
			{
				Size = size;
			}
		}


		/// <summary>
		/// Raised once at the end of CreateGUI with the form width and the tallest category's
		/// height plus 40.
		/// </summary>
		public event EventHandler<PreferredSizeChangedEventArgs> PreferredSizeChanged;
		/// <summary>
		/// Raised synchronously by GetAutoCompleteValues; handlers fill the Values list of the
		/// event arguments.
		/// </summary>
		public event EventHandler<AutoCompleteValuesRequestedEventArgs> AutoCompleteValuesRequested;
		
		private readonly Dictionary<AttributeType, Control> _controlForAttributeType = new Dictionary<AttributeType, Control>();
		/// <summary>
		/// Filled by CreateControlForAttribute; SetValue and UpdateAttributeDescriptionValue look
		/// controls up here by description.
		/// </summary>
		private readonly Dictionary<AttributeDescription, Control> _controlForAttributeDescription = new Dictionary<AttributeDescription, Control>();
		/// <summary>
		/// Keyed by the registered name that an attribute's AutoFill property refers to.
		/// </summary>
		private readonly Dictionary<string, AutoFillMethodSpecifier> _fillerMethods = new Dictionary<string, AutoFillMethodSpecifier>();
		private readonly ToolTip ToolTip = new ToolTip();

		private TabControl _tabControl;
		private IContainer components = null;
		public EntityDescription EntityDescription { get; set; }
		public Feature Feature { get; set; }
		public ILayer Layer { get; set; }
		public event SnapShotRequestedDelegate SnapShotRequested
		{
			add { SnapShotRequestedEvent += value; }
			remove { SnapShotRequestedEvent -= value; }
		}
		public event SnapShotClickedDelegate SnapShotClicked
		{
			add { SnapShotClickedEvent += value; }
			remove { SnapShotClickedEvent -= value; }
		}
		public event DeleteSnapShotClickedDelegate DeleteSnapShotClicked;
		public event SnapShotStartNumberChangedDelegate SnapShotStartNumberChanged;
		public event CurrentRecordingPathRequestedDelegate CurrentRecordingPathRequested;


		public ConfigurableGUIControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Alt+C, Alt+V and Alt+S raise the copy, paste and save events, but the key is still
		/// passed to the base class and not consumed.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.C | Keys.Alt))
			{
				if (CopyButtonClicked != null)
					CopyButtonClicked(this, new EventArgs());
			}
			if (keyData == (Keys.V | Keys.Alt))
			{
				if (PasteButtonClicked != null)
					PasteButtonClicked(this, new EventArgs());
			}
			if (keyData == (Keys.S | Keys.Alt))
			{
				if (SaveButtonClicked != null)
					SaveButtonClicked(this, new EventArgs());
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}


		/// <summary>
		/// Only acts for descriptions that have a control; the description's value is always
		/// updated, but only a snapshot control is refreshed on screen.
		/// </summary>
		public void SetValue(AttributeDescription ad, string value)
		{
			if (_controlForAttributeDescription.ContainsKey(ad))
			{
				ad.Value = value;
				var ctrl = _controlForAttributeDescription[ad];
				if (ctrl is SnapshotControl)
				{
					(ctrl as SnapshotControl).SetSnapShot(ad.Value);
				}
			}

		}

		public Control GetChildAtScreenPoint(Point point)
		{
			return GetChildAtScreenPoint(point, this);
		}

		/// <summary>
		/// Descends into the selected page of a tab control and into tab pages, returning the
		/// innermost child under the point, or null when nothing lies there.
		/// </summary>
		private static Control GetChildAtScreenPoint(Point point, Control control)
		{
			var child = control.GetChildAtPoint(control.PointToClient(point));
			if (child is TabControl)
			{
				return GetChildAtScreenPoint(point, ((TabControl)child).SelectedTab);
			}
			if (child is TabPage)
			{
				child = GetChildAtScreenPoint(point,
																		 child);
				return child;
			}
			return child;
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate name; with newOnly set, the method later runs only
		/// for attributes whose value is empty.
		/// </summary>
		public void AddAutoFillMethod(string registeredName, AutoFillMethodDelegate method, bool newOnly)
		{
			_fillerMethods.Add(registeredName, new AutoFillMethodSpecifier()
			{
				FillMethod = method,
				NewOnly = newOnly
			});
		}

		/// <summary>
		/// Rebuilds the whole form, so it can be called again after EntityDescription changes.
		/// </summary>
		public void Init()
		{
			CreateGUI();
		}

		private void CreateGUI()
		{
			this.Controls.Clear();
			// Without a layout the margin is 4, the width 300 and all other measures come from a
			// default EntityLayout.
			var verticalMargin = EntityDescription.Layout != null ? EntityDescription.Layout.LayoutVerticalMargin : 4;

			this.Width = EntityDescription.Layout != null ? EntityDescription.Layout.FormWidth : 300;
			var layout = EntityDescription.Layout ?? new EntityLayout();


			// GroupBy keeps categories in order of first appearance and attributes in their
			// original order within each category.
			var grouped = EntityDescription.Attributes.GroupBy(x => x.Category).ToList();

			_tabControl = null;
			// With a single category no tabs are made and rows go directly onto this control.
			if (grouped.Count >= 2)
			{
				_tabControl = new TabControl { Dock = DockStyle.Fill };
				Controls.Add(_tabControl);
			}

			int maxHeight = 0;
			_tabPages.Clear();
			foreach (var category in grouped)
			{
				var parent = (Control) this;
				if (_tabControl != null)
				{
					// An empty or null category is shown as "Default"; GetCategoryForCurrentTab
					// maps that name back to empty.
					var categoryName = string.IsNullOrEmpty(category.Key) ? "Default" : category.Key;
					var tabpage = new TabPage(categoryName) {AutoScroll = true};
					_tabPages.Add(tabpage);
					_tabControl.TabPages.Add(tabpage);
					parent = tabpage;
				}

				// Each category restarts at y = 3; maxHeight keeps the tallest page's height.
				var currentY = 3;
				foreach (var ad in category)
				{
					var attributeDescription = ad;
					// The other attributes are passed so that an enum's data source can be built
					// from them.
					var ctrl = CreateControlForAttribute(ad,
																							 EntityDescription.Attributes.Where(x => x != attributeDescription));

					var label = CreateLabel(ad);
					var cb = CreateCheckBox(ad);
					if (TextfieldBorderColor != null)
					{
						var color = Color.Green;
						// The initial green is discarded by TryGetValue; the label changes only
						// when its display name is in the dictionary.
						if (TextfieldBorderColor.TryGetValue(ad.DisplayName, out color))
						{
							label.BackColor = color;
						}
					}
					// The checkbox starts unchecked, so setting Checked below raises
					// CheckedChanged once into the attribute's CancelUpdateEvent.
					cb.CheckedChanged += ad.CancelUpdateEvent;

					cb.Checked = true;
					AdjustControlLayout(ctrl, layout, currentY);
					AdjustLabelLayout(label, layout, currentY);
					AdjustCheckBoxLayout(cb, layout, currentY);

					// Handlers of AttributeControlCreated may replace the label, control or
					// checkbox; the ones left in the arguments are the ones added.
					var args = new AttributeControlCreatedEventArgs(ctrl, label, cb, ad);

					if (AttributeControlCreatedEvent != null)
						AttributeControlCreatedEvent(this, args);

					parent.Controls.Add(args.Label);
					parent.Controls.Add(args.Control);
					parent.Controls.Add(args.CheckBox);

					// For example a multiline text box (height 100) with margin 4 moves the next
					// row down 104 pixels.
					currentY += ctrl.Height + verticalMargin;
				}

				maxHeight = System.Math.Max(maxHeight, currentY);
			}

			// For example two text rows starting at 3 end at 3 + 104 + 104 = 211, so the reported
			// height is 251.
			if (PreferredSizeChanged != null)
				PreferredSizeChanged(this, new PreferredSizeChangedEventArgs(new Size(Width, maxHeight + 40)));
		}

		private void btSave_Click(object sender, EventArgs e)
		{
			if (SaveButtonClicked != null)
				SaveButtonClicked(this, e);
		}

		private void btCopy_Click(object sender, EventArgs e)
		{
			if (CopyButtonClicked != null)
				CopyButtonClicked(this, e);
		}

		private void btPaste_Click(object sender, EventArgs e)
		{
			if (PasteButtonClicked != null)
				PasteButtonClicked(this, e);
		}

		private void btSettings_Click(object sender, EventArgs e)
		{
			if (SettingsButtonClicked != null)
				SettingsButtonClicked(sender, e);
		}

		private void AdjustCheckBoxLayout(CheckBox cb, EntityLayout l, int y)
		{
			// With FormWidth 300, factor 0.4 and CheckBoxWidth 20: labelWidth = 100, controlWidth
			// = 178, so the checkbox sits at x = 278, exactly where the input control (x 120,
			// width 158) ends.
			int labelWidth = (int)(l.LayoutHorizontalSplitNameValueFactor * l.FormWidth - l.CheckBoxWidth);
			var controlWidth = l.FormWidth - labelWidth - 2 - l.CheckBoxWidth;

			cb.Location = new Point((labelWidth) + controlWidth, y);
			cb.Width = l.CheckBoxWidth;
		}

		private void AdjustLabelLayout(Label label, EntityLayout layout, int y)
		{
			// With FormWidth 300 and factor 0.4 the label is 115 wide from x = 3, ending 2 pixels
			// before the input control at x = 120.
			label.Width = (int)(layout.FormWidth * layout.LayoutHorizontalSplitNameValueFactor) - 5;
			label.AutoSize = false;
			label.TextAlign = ContentAlignment.MiddleRight;
			label.Location = new Point(3, y);
		}

		private CheckBox CreateCheckBox(AttributeDescription ad)
		{
			var cb = new CheckBox
			{
				Checked = false,
				Tag = ad
			};
			return cb;
		}

		private Label CreateLabel(AttributeDescription ad)
		{
			var label = new Label();
			label.Text = ad.DisplayName;
			ToolTip.SetToolTip(label, ad.DisplayName);
			return label;
		}

		private void AdjustControlLayout(Control c, EntityLayout l, int y)
		{
			// Input controls start at the full split point and stop before the checkbox column and
			// a 2 pixel gap.
			int labelWidth = (int)(l.LayoutHorizontalSplitNameValueFactor * l.FormWidth);
			var controlWidth = l.FormWidth - labelWidth - 2 - l.CheckBoxWidth;

			c.Location = new Point((labelWidth), y);
			c.Width = controlWidth;
		}


		public void UpdateAttributeDescriptionValue(IEnumerable<AttributeDescription> newAttributes)
		{
			foreach (var attribute in newAttributes)
			{
				UpdateAttributeDescriptionValue(attribute);
			}
		}

		/// <summary>
		/// Matches by display name, then refreshes the old description's control; the control's own
		/// change handlers then write the new value into that old description.
		/// </summary>
		public void UpdateAttributeDescriptionValue(AttributeDescription newAttribute)
		{
			var oldAttribute = FindAttributeDescription(newAttribute);

			if (oldAttribute != null && _controlForAttributeDescription != null)
			{
				Control ctrl;
				if (_controlForAttributeDescription.TryGetValue(oldAttribute, out ctrl))
				{
					UpdateControl(ctrl, newAttribute);
				}
			}
		}


		public AttributeDescription FindAttributeDescription(AttributeDescription desc)
		{
			// Returns null when no attribute or more than one attribute has the same display name,
			// so such updates are dropped.
			var result = EntityDescription.Attributes.Where(x => x.DisplayName.Equals(desc.DisplayName)).ToList();

			if (result.Count() == 1)
				return result.First();

			return null;
		}

		private void UpdateControl(Control ctrl, AttributeDescription ad)
		{
			// Each case only acts when the control has the expected type; text and integer fields
			// fall back to the default value when the value is null.
			switch (ad.Type)
			{
				case AttributeType.Text:
					var textbox1 = ctrl as MyTextBox;
					if (textbox1 != null)
					{
						textbox1.Text = ad.Value ?? ad.DefaultValue;
						textbox1.CloseAutoSuggestForm();
						break;
					}
					break;
				case AttributeType.Int:
					var numericBox = ctrl as NumericUpDown;
					if (numericBox != null)
					{
						// Unparsable or null values show as 0.
						numericBox.Value = ParseInteger(ad.Value ?? ad.DefaultValue);
						break;
					}
					break;
				case AttributeType.Enum:
					var comboBox = ctrl as ComboBox;
					if (comboBox != null)
					{
						comboBox.SelectedItem = ad.Value;
						break;
					}
					break;
				case AttributeType.Attachments:
					var attachmentControl = ctrl as AttachmentControl;
					if (attachmentControl != null)
					{
						// Attachments are stored as one string joined by '|'; for example
						// "a.jpg|b.pdf" gives two entries, and ac_AttachmentsChanged joins them
						// back the same way.
						attachmentControl.SetAttachments(ad.Value != null ? ad.Value.Split('|').ToList() : new List<string>());
						break;
					}
					break;
				case AttributeType.Snapshot:
					var snapShotControl = ctrl as SnapshotControl;
					if (snapShotControl != null)
					{
						snapShotControl.SetSnapShot(ad.Value);
						break;
					}
					break;
				case AttributeType.Hyperlink:
					var linkControl = ctrl as HyperlinkControl;
					if (linkControl != null)
					{
						linkControl.Value = ad.Value;
						break;
					}
					break;
				case AttributeType.CheckBox:
					var booleanControl = ctrl as CheckBox;
					if (booleanControl != null)
					{
						booleanControl.Checked = ParseBool(ad.Value);
						break;
					}
					break;
				case AttributeType.Date:
					var dateTimePicker = ctrl as DateTimePicker;
					if (dateTimePicker != null)
					{
						var dt = ParseDate(ad.Value);

						// An unparsable date leaves the picker showing its previous value.
						if (dt != null)
						{
							dateTimePicker.Value = (DateTime)dt;
							break;
						}
					}
					break;
				default:
					var textbox = ctrl as TextBox;
					if (textbox != null)
					{
						textbox.Text = ad.Value;
					}
					break;
			}

		}



		private void ControlChanged(Control c)
		{
		}

		private Control CreateControlForAttribute(AttributeDescription attributeDescription, IEnumerable<AttributeDescription> otherAttributes)
		{
			// Auto-fill runs first so the new control shows the filled value.
			ApplyAutoFill(attributeDescription);
			Control ctrl = null;

			switch (attributeDescription.Type)
			{
				case AttributeType.Text:
					var textbox = new MyTextBox();
					textbox.Text = attributeDescription.Value ?? attributeDescription.DefaultValue;
					textbox.Height = 100;
					textbox.TextChanged += textChanged;
					textbox.Multiline = true;

					textbox.ReadOnly = attributeDescription.ReadOnly;

					if (attributeDescription.AutoComplete)
					{
						var items = GetAutoCompleteValues(attributeDescription);
						textbox.SetItems(items);
					}
					ctrl = textbox;
					break;
				case AttributeType.Enum:
					var combobox = new ComboBox();
					combobox.DropDownStyle = ComboBoxStyle.DropDownList;
					ConfigurableGUIControlComboBoxDataSource values = new ConfigurableGUIControlComboBoxDataSource(attributeDescription, otherAttributes);
					combobox.BindingContext = this.BindingContext;
					combobox.DataSource = values;
					// A missing value takes the default, and the chosen item is then written back
					// and the other combo boxes re-read by OnComboBoxValueChanged.
					if (attributeDescription.Value == null)
						attributeDescription.Value = attributeDescription.DefaultValue;
					var index = values.IndexOf(attributeDescription.Value);
					if (index >= 0)
					{
						combobox.SelectedIndex = index;
					}
					if (combobox.SelectedItem != null)
					{
						OnComboBoxValueChanged(combobox, attributeDescription);
					}

					// Subscribed after the initial selection, so setting SelectedIndex above does
					// not reach selectedValueChanged.
					combobox.SelectedValueChanged += selectedValueChanged;
					combobox.Enabled = !attributeDescription.ReadOnly;
					ctrl = combobox;
					break;
				case AttributeType.Attachments:
					var ac = new AttachmentControl();
					// Adds whatever handlers are subscribed right now; handlers added to this
					// control after Init never reach the attachment control.
					ac.CurrentRecordingPathRequested += CurrentRecordingPathRequested;
					ac.SetAttachments(attributeDescription.Value != null ? attributeDescription.Value.Split('|').ToList() : new List<string>());
					ac.AttachmentsChanged += ac_AttachmentsChanged;
					ac.Enabled = !attributeDescription.ReadOnly;
					ctrl = ac;
					break;
				case AttributeType.Snapshot:
					var sc = new SnapshotControl();

					// The auto-number button is shown only when neither a file name format nor a
					// file name column is configured.
					sc.ShowAutoNumberButton = string.IsNullOrEmpty(attributeDescription.SnapshotFileNameFormat) && string.IsNullOrEmpty(attributeDescription.SnapshotFileNameColumn);
					sc.SetSnapShot(attributeDescription.Value);
					sc.SnapShotClicked += sc_SnapShotClicked;
					sc.DeleteSnapShotClicked += sc_DeleteSnapShotClicked;
					sc.TakeNewSnapShotClicked += sc_TakeNewSnapShotClicked;
					sc.SnapShotStartNumberChanged += sc_SnapShotStartNumberChanged;
					sc.Enabled = !attributeDescription.ReadOnly;
					ctrl = sc;
					break;
				case AttributeType.Hyperlink:
					var hyperlink = new HyperlinkControl();
					hyperlink.Value = attributeDescription.Value;
					hyperlink.ValueChanged += hyperlinkControl_ValueChanged;
					hyperlink.Enabled = !attributeDescription.ReadOnly;
					ctrl = hyperlink;
					break;
				case AttributeType.CheckBox:
					var cb = new CheckBox();
					cb.Checked = ParseBool(attributeDescription.Value);
					cb.Enabled = !attributeDescription.ReadOnly;
					cb.CheckedChanged += checkBox_CheckedChanged;
					ctrl = cb;
					break;
				case AttributeType.Int:
					var numeric = new NumericUpDown()
					{
						Maximum = decimal.MaxValue,
						Minimum = decimal.MinValue
					};
					numeric.Enabled = !attributeDescription.ReadOnly;
					numeric.Value = ParseInteger(attributeDescription.Value);
					numeric.ValueChanged += numericControl_ValueChanged;
					ctrl = numeric;
					break;
				case AttributeType.Date:
					var picker = CreateDateTimePicker();
					picker.Enabled = !attributeDescription.ReadOnly;
					var dateTime = ParseDate(attributeDescription.Value);
					if (dateTime != null)
					{
						// A parsable date is rewritten into the current-culture form produced by
						// DateTimeToString.
						attributeDescription.Value = DateTimeToString((DateTime)dateTime);
						picker.Value = (DateTime)dateTime;
					}
					picker.ValueChanged += datePicker_ValueChanged;

					ctrl = picker;
					break;
				case AttributeType.LengthMeasurement:
				case AttributeType.AreaMeasurement:
				case AttributeType.HeightMeasurement:
					var mc = new MeasurementControl(attributeDescription.Type);
					mc.Enabled = !attributeDescription.ReadOnly;
					mc.Value = ParseDouble(attributeDescription.Value);
					mc.ValueChanged += measurementControl_ValueChanged;
					mc.MeasurementRequested += measurementControl_MeasurementRequested;
					mc.MeasurementCancelled += measurementControl_MeasurementCancelled;
					ctrl = mc;
					break;
				default:
					var txt = new TextBox();
					txt.Text = attributeDescription.Value;
					if (attributeDescription.AutoComplete)
					{
						txt.AutoCompleteSource = AutoCompleteSource.CustomSource;
						txt.AutoCompleteCustomSource = new AutoCompleteStringCollection();
						var autoCompleteValues = GetAutoCompleteValues(attributeDescription);
						txt.AutoCompleteCustomSource.AddRange(autoCompleteValues.ToArray());
						txt.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
					}
					txt.TextChanged += textChanged;
					txt.ReadOnly = attributeDescription.ReadOnly;
					ctrl = txt;
					break;
			}
			// Every change handler reads the description back from Tag, so this must be set on
			// every control made here.
			ctrl.Tag = attributeDescription;
			_controlForAttributeDescription[attributeDescription] = ctrl;
			return ctrl;
		}

		private DateTimePicker CreateDateTimePicker()
		{
			var picker = new DateTimePicker();
			// Switches the picker to the long format once its value changes.
			picker.ValueChanged += OnDateTimePickerValueChanged;
			picker.DropDown += picker_DropDown;
			return picker;
		}

		private void picker_DropDown(object sender, EventArgs e)
		{
		}

		private void OnDateTimePickerValueChanged(object sender, EventArgs e)
		{
			var picker = (DateTimePicker)sender;
			picker.Format = DateTimePickerFormat.Long;

		}

		private void ApplyAutoFill(AttributeDescription attributeDescription)
		{
			if (attributeDescription.AutoFill != null && _fillerMethods.ContainsKey(attributeDescription.AutoFill))
			{
				var fillSpecifier = _fillerMethods[attributeDescription.AutoFill];
				// For example with NewOnly set, an attribute holding "x" is left alone, while an
				// empty one is filled; without NewOnly the value is always overwritten.
				if (string.IsNullOrEmpty(attributeDescription.Value) || !fillSpecifier.NewOnly)
				{
					var val = _fillerMethods[attributeDescription.AutoFill].FillMethod(attributeDescription.DisplayName, EntityDescription, Feature);
					attributeDescription.Value = val;
				}
			}
		}

		private void measurementControl_MeasurementRequested(object sender, MeasurementRequestedEventArgs e)
		{
			// Only the requesting measurement control stays checked; the request is then forwarded
			// with the original sender.
			foreach (var ctrl in GetControls().OfType<MeasurementControl>())
			{
				ctrl.Checked = ctrl == (Control)sender;
			}
			if (MeasurementRequestedEvent != null)
				MeasurementRequestedEvent(sender, e);
		}

		private void measurementControl_MeasurementCancelled(object sender, EventArgs e)
		{
			if (MeasurementRequestedEvent != null)
				MeasurementRequestedEvent(sender, new MeasurementRequestedEventArgs(AttributeType.LengthMeasurement) { Cancelled = true });

		}


		private IEnumerable<Control> GetControls()
		{
			return GetControls(this);
		}

		private IEnumerable<Control> GetControls(Control parent)
		{
			// Returns the parent first, then every descendant depth-first; the list is rebuilt on
			// every call.
			var lst = new List<Control>() { parent };

			foreach (var c in parent.Controls.Cast<Control>())
			{
				lst.AddRange(GetControls(c));
			}

			return lst;
		}


		private string DateTimeToString(DateTime dateTime)
		{
			// Uses the current culture, matching ParseDate, so values round-trip on the same
			// machine.
			return dateTime.ToString();
		}

		private DateTime? ParseDate(string value)
		{
			DateTime dateParsed;

			if (DateTime.TryParse(value, out dateParsed))
				return dateParsed;

			return null;
		}


		private void datePicker_ValueChanged(object sender, EventArgs e)
		{
			var ctrl = sender as DateTimePicker;
			var ad = ctrl.Tag as AttributeDescription;

			ad.Value = DateTimeToString(ctrl.Value);
		}

		private void measurementControl_ValueChanged(object sender, EventArgs e)
		{
			var ctrl = sender as MeasurementControl;
			var ad = ctrl.Tag as AttributeDescription;

			// Invariant culture keeps a '.' decimal separator in the stored value, matching
			// ParseDouble.
			ad.Value = ctrl.Value.ToString(CultureInfo.InvariantCulture);
		}

		private int ParseInteger(string value)
		{
			int integer;
			if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
			{
				return integer;
			}
			return 0;
		}


		private double ParseDouble(string value)
		{
			double @double;
			// Accepts signs, decimals, thousands separators and exponents, and returns 0 for
			// anything else, including null.
			if (double.TryParse(value,
															NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
															System.Globalization.CultureInfo.InvariantCulture,
															out @double))
			{
				return @double;
			}
			return 0D;
		}

		private void numericControl_ValueChanged(object sender, EventArgs e)
		{
			var ctrl = sender as NumericUpDown;
			var ad = ctrl.Tag as AttributeDescription;

			ad.Value = ctrl.Value.ToString(CultureInfo.InvariantCulture);
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			var ctrl = sender as CheckBox;
			var ad = ctrl.Tag as AttributeDescription;

			// Stores "True" or "False", which ParseBool reads back because Boolean.TryParse
			// ignores case.
			ad.Value = ctrl.Checked.ToString(CultureInfo.InvariantCulture);
		}

		private bool ParseBool(string value)
		{
			bool b;
			if (Boolean.TryParse(value, out b))
			{
				return b;
			}
			return false;
		}


		private List<string> GetAutoCompleteValues(AttributeDescription ad)
		{
			var e = new AutoCompleteValuesRequestedEventArgs(ad, Feature, Layer);
			if (AutoCompleteValuesRequested != null)
				AutoCompleteValuesRequested(this, e);
			// Returns the list as the handlers left it; with no subscribers it is whatever the
			// arguments were created with.
			return e.Values;
		}

		private void hyperlinkControl_ValueChanged(object sender, EventArgs e)
		{
			var ctrl = sender as HyperlinkControl;
			var ad = (AttributeDescription)ctrl.Tag;
			ad.Value = ctrl.Value;
		}


		private void sc_SnapShotStartNumberChanged(object sender, EventArgs e)
		{
			if (SnapShotStartNumberChanged != null)
			{
				var ctrl = sender as SnapshotControl;
				// Forwards the control's new start number to the host as an int.
				SnapShotStartNumberChanged(this, ctrl.SnapShotStartNumber);
			}
		}

		private void sc_TakeNewSnapShotClicked(object sender, EventArgs e)
		{
			if (SnapShotRequestedEvent != null)
			{
				var ctrl = sender as SnapshotControl;
				var ad = ctrl.Tag as AttributeDescription;
				SnapShotRequestedEvent(this, ad);
			}
		}

		private void sc_SnapShotClicked(object sender, EventArgs e)
		{
			if (SnapShotClickedEvent != null)
			{
				var ctrl = sender as SnapshotControl;
				var ad = ctrl.Tag as AttributeDescription;
				SnapShotClickedEvent(this, ad);
			}
		}

		private void sc_DeleteSnapShotClicked(object sender, EventArgs e)
		{
			if (DeleteSnapShotClicked != null)
			{
				var ctrl = sender as SnapshotControl;
				var ad = ctrl.Tag as AttributeDescription;
				DeleteSnapShotClicked(this, ad);
			}
		}

		private void ac_AttachmentsChanged(object sender)
		{
			var ctrl = sender as AttachmentControl;
			var ad = ctrl.Tag as AttributeDescription;
			ad.Value = string.Join("|", ctrl.GetAttachments().ToArray());
		}

		private void selectedValueChanged(object sender, EventArgs e)
		{
			var ctrl = sender as ComboBox;

			OnComboBoxValueChanged(ctrl, (AttributeDescription)ctrl.Tag);
		}

		private void OnComboBoxValueChanged(ComboBox cb, AttributeDescription ad)
		{
			// Writes this box's selection, then copies every other combo box's current selection
			// back into its own description.
			ad.Value = (string)cb.SelectedItem;

			foreach (var ctrl in GetControls().OfType<ComboBox>())
			{
				if (ctrl != cb)
				{
					ad = ctrl.Tag as AttributeDescription;
					ad.Value = (string)ctrl.SelectedItem;
				}
			}
		}

		private void textChanged(object sender, EventArgs e)
		{
			var ctrl = sender as Control;
			var ad = ctrl.Tag as AttributeDescription;

			ad.Value = ctrl.Text;
		}

		/// <summary>
		/// Hands the geometry to the checked measurement control and unchecks it; a null geometry
		/// just unchecks it, ending the measurement.
		/// </summary>
		internal void SupplyMeasurement(IGeometry geometry)
		{
			foreach (var ctrl in GetControls().OfType<MeasurementControl>())
			{
				if (ctrl.Checked)
				{
					if (geometry != null)
						ctrl.SupplyMeasurement(geometry);
					ctrl.Checked = false;
				}
			}
		}

		public bool IsMeasuring
		{
			// True between a measurement request and the SupplyMeasurement call that ends it.
			get { return GetControls().OfType<MeasurementControl>().Any(x => x.Checked); }
		}

		internal string GetCategoryForCurrentTab()
		{
			if (_tabControl != null && _tabControl.SelectedTab != null)
				return _tabControl.SelectedTab.Text == "Default" ? string.Empty : _tabControl.SelectedTab.Text;

			return string.Empty;
		}

		public event EventHandler<MeasurementRequestedEventArgs> MeasurementRequested
		{
			add { MeasurementRequestedEvent += value; }
			remove { MeasurementRequestedEvent -= value; }
		}
		public event EventHandler<AttributeControlCreatedEventArgs> AttributeControlCreated
		{
			add { AttributeControlCreatedEvent += value; }
			remove { AttributeControlCreatedEvent -= value; }
		}



		public IEnumerable<TabPage> TabPages
		{
			get { return _tabPages; }
		}

		public TabPage SelectedTab
		{
			get
			{
				if (_tabControl == null)
					return null;
				return _tabControl.SelectedTab;
			}
			set
			{
				// Ignored when there are no tabs or the value is null.
				if (_tabControl != null && value != null)
				{
					_tabControl.SelectedTab = value;
				}
			}
		}

		public int SnapShotStartNumber { get; set; }

		/// <summary>
		/// Filled by CreateGUI only when tabs are used, so it stays empty for a single category.
		/// </summary>
		private readonly List<TabPage> _tabPages = new List<TabPage>();

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The control grows and shrinks with its content but never below 100 by 100 pixels.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.MinimumSize = new Size(100, 100);
			this.Name = "ConfigurableGUIControl";
			this.Size = new Size(100, 100);
			this.ResumeLayout(false);
		}
	}
}
