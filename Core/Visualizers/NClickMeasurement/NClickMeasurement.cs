/*
 * Runs a multi-click measurement session on top of a layer renderer that is found through the
 * mediator. Init subscribes to layer and renderer-provider events and adds an NClickLayer.
 * Provider_CollectionChanged picks up the NClickInMeterLayerRenderer, and SetLayer enables the
 * panel only when an editable layer is selected and that renderer exists. Start reads the method
 * and point count, builds a thumbnail grid with one row per click and one column per point, resets
 * the renderer with the same counts and attaches the mouse handlers. Each shift-click moves the
 * point and click selection forward, and the renderer's MeasurementCompleted event fills the
 * matching grid cell. Calculate then runs AutoTrack or Calculate and returns to the idle stage;
 * Start calls into the renderer, so a renderer must already have been found.
 */
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Views.OpenGL.LayerRenderers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObneNex.Interfaces;
using Core.Visualizers.Interfaces;

namespace Core.Visualizers.NClickMeasurement
{
    /// <summary>
    /// Panel that drives multi-click measurement: the user picks a method and a point count, then
    /// shift-clicks each point on the image, click by click, while thumbnails in a grid fill in as
    /// measurements complete.
    /// </summary>
    public class NClickMeasurement : UserControl, IVisualizer
    {
        /// <summary>
        /// Returns a fixed label that does not depend on any state of the panel.
        /// </summary>
        public string VisualizerName
        {
            get
            {
                return "Multi Click Measurement";
            }
        }

        /// <summary>
        /// Bound as the method combo's data source in the constructor. Start and SetStage compare
        /// against positions in this array, so a reordering changes which method each index
        /// selects.
        /// </summary>
        private string[] _clickTypeLabels = { "Automatic", "3-Click", "5-Click" };

        private List<int> _clickLabels = new List<int>();
        /// <summary>
        /// Holds the method chosen at the last Start. Its enum value doubles as the number of
        /// clicks per point, which is used as the grid's row count and the renderer's click count.
        /// </summary>
        private NClickType _clickType = NClickType.N3_CLICK;

        /// <summary>
        /// The numeric values are click counts rather than arbitrary tags. AUTOMATIC = 1 produces a
        /// grid with a single row and a click combo holding only the item 1.
        /// </summary>
        private enum NClickType
        {
            AUTOMATIC = 1,
            N3_CLICK = 3,
            N5_CLICK = 5
        }

        /// <summary>
        /// The stages that SetStage maps onto enabled and disabled controls. BEGIN is the idle
        /// state, and BEGIN_CLICK is the state while a run is in progress.
        /// </summary>
        enum ClickStage
        {
            BEGIN,
			BEGIN_CLICK,
			END_CLICK,
			CALCULATE,
            END
        }

        /// <summary>
        /// The constructor applies this initial value through SetStage before any renderer exists.
        /// </summary>
        ClickStage _clickStages = ClickStage.BEGIN;
        /// <summary>
        /// Stays null until Provider_CollectionChanged finds a renderer in the collection. Start,
        /// the click handlers and Calculate all dereference it.
        /// </summary>
        private NClickInMeterLayerRenderer _renderer;
        /// <summary>
        /// Filled by TryParse in Start, which leaves it at 0 when parsing fails.
        /// </summary>
        private int _numberOfPoints;
        private bool _mouseHandlerAdded;
        /// <summary>
        /// Found once in Init. Close later uses it to unsubscribe.
        /// </summary>
        private ILayerRendererProvider _layerRendererProvider;
        private IMediator _mediator;

        private System.Windows.Forms.TabPage ClickUITab;
        private System.Windows.Forms.Label labelSelectN;
        private System.Windows.Forms.Label labelSelectPoint;
        private System.Windows.Forms.Label labelNrOfPoints;
        private System.Windows.Forms.Label labelSelectMethod;
        private System.Windows.Forms.Button CalculateDoneButton;
        private System.Windows.Forms.NumericUpDown NumberOfPoints;
        private System.Windows.Forms.Button StartButton;
        private System.Windows.Forms.ComboBox NClickComboBox;
        private System.Windows.Forms.ComboBox NClickTypeComboBox;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.ComboBox comboBoxSelectN;
        private System.Windows.Forms.TableLayoutPanel CheckBoxesTable;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.NumericUpDown framesToContinue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;

        /**
         * Public
         *
         */
        public NClickMeasurement(IMediator mediator)
        {

            _mediator = mediator;
            InitializeComponent();
            // Start parses this Text rather than Value, so whatever the box shows at that moment
            // decides the point count.
            NumberOfPoints.Text = "#points";
            NClickTypeComboBox.DataSource = _clickTypeLabels;
            // Applies the BEGIN stage first, so the point and click combos and Calculate stay
            // disabled until Start. At this point the renderer is still null, so no detach
            // happens.
            SetStage(_clickStages);

            StartButton.Click += new EventHandler(StartButtonClick);
            NClickComboBox.SelectedIndexChanged += new EventHandler(NClickComboBoxSelectedIndexChanged);
            // The click combo's SelectedIndexChanged is wired in InitializeComponent. Only its
            // Click event is hooked up here.
            comboBoxSelectN.Click += new EventHandler(ThumbnailChange);
            CalculateDoneButton.Click += new EventHandler(CalculateDoneButtonClick);
        }




        /// <summary>
        /// Releasing Shift takes the renderer out of point mode.
        /// </summary>
        void _renderer_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Shift)
            {
                _renderer.MeasurementMode = MeasurementMode.None;
            }
        }

        /// <summary>
        /// Pressing Shift puts the renderer into point mode, the same way the mouse-move check
        /// does.
        /// </summary>
        void _renderer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Shift)
            {
                _renderer.MeasurementMode = MeasurementMode.Point;
            }
        }

        /// <summary>
        /// Runs when the renderer raises AMouseClicked and moves the selection to the next cell.
        /// With 2 points and 3 clicks, six shift-clicks walk from P1C1 to P2C3. On the sixth, the
        /// point index 1 is the last one and the click index 2 is not below 2, so the Done branch
        /// enables Calculate.
        /// </summary>
        void _renderer_MouseClicked(object sender, MouseEventArgs e)
        {
            // Only shift-clicks record a measurement. Plain clicks pass through untouched.
            if ((Control.ModifierKeys & Keys.Shift) == 0)
            {
                return;
            }

			// Points are walked within one click first. Only after the last point does the click
			// advance and the frame step forward. For 3-click with 2 points the order is P1C1,
			// P2C1, then a frame step, then P1C2, P2C2, and so on.
			if (NClickComboBox.SelectedIndex >= NClickComboBox.Items.Count - 1)
			{
				// Last point
                if (comboBoxSelectN.SelectedIndex < comboBoxSelectN.Items.Count - 1)
				{
					// Not the last click
					_renderer.MeasurementMode = MeasurementMode.None;
                    toolStripStatusLabel1.Text = "Continue with measurement in next frame";
                    // Zero steps no frames, so a value of 0 keeps measuring on the same frame. The
                    // designer caps the value at 10.
                    if (framesToContinue.Value > 0)
                    {
                        // The decimal control value is truncated to an int step count for the
                        // mediator.
                        _mediator.IncrementFrame((int)framesToContinue.Value);
                    }
					// Point items hold the values 1..N, so the value minus one is its index.
					// Items[0] - 1 is always index 0, which starts the next click at the first
					// point.
					NClickComboBox.SelectedIndex = (int)NClickComboBox.Items[0] - 1;
					// Moves to the next click row the same way. With a 3-click run, going from
					// click 1 (index 0) reads item value 2 and selects index 1.
					comboBoxSelectN.SelectedIndex = (int)comboBoxSelectN.Items[comboBoxSelectN.SelectedIndex + 1] - 1;
				}
				else
				{
					// Done
					_renderer.MeasurementMode = MeasurementMode.None;
                    toolStripStatusLabel1.Text = "Finished measurement, press calculate if ready";
					// This is the only point where the click walk itself enables Calculate.
					// MeasurementCompleted can also enable it once the renderer reports a complete
					// set.
					CalculateDoneButton.Enabled = true;
				}
			}
			else
			{
                // An empty status line tells the user they are still within the same click.
                toolStripStatusLabel1.Text = "";
				// Not the last point: advance to the next point in the same click and stay in
				// click mode.
				NClickComboBox.SelectedIndex = (int)NClickComboBox.Items[NClickComboBox.SelectedIndex + 1] - 1;
                // Point mode is set again so the next shift-click on the image is taken as the
                // next point.
                _renderer.MeasurementMode = MeasurementMode.Point;
			}
        }

        /// <summary>
        /// The branch uses _clickType, which Start set, so the result follows the method chosen at
        /// the last Start and not the method combo's current text.
        /// </summary>
        void CalculateDoneButtonClick(object sender, EventArgs e)
        {
            if (_clickType == NClickType.AUTOMATIC)
            {
                _renderer.AutoTrack();
            }
            else
            {
                _renderer.Calculate();
            }
            // Returning to BEGIN also detaches the mouse handlers, so further shift-clicks no
            // longer measure until Start is pressed again.
            _clickStages = ClickStage.BEGIN;
            SetStage(_clickStages);
        }

        /**
         * User controls
         */
        void ThumbnailChange(object sender, EventArgs e)
        {
            // The renderer keeps its current point and moves only to the chosen click. The combo
            // item values are 1-based, hence the minus one.
            _renderer.SetCurrent(_renderer.PointNClicks.CurrentPoint, (int)comboBoxSelectN.SelectedItem - 1);
        }

        /// <summary>
        /// Wired in InitializeComponent. Selecting the grid box raises pictureBox_SelectedChanged,
        /// which writes the same row and column back into both combos.
        /// </summary>
        void comboBoxSelectN_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetPictureBox(comboBoxSelectN.SelectedIndex, NClickComboBox.SelectedIndex).Selected = true;

            _renderer.SetCurrent(_renderer.PointNClicks.CurrentPoint, (int)comboBoxSelectN.SelectedItem - 1);
        }

        /// <summary>
        /// Bound-list changes can raise this handler too, including when Start sets the DataSource,
        /// so the grid has to exist before that happens.
        /// </summary>
        void NClickComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            GetPictureBox(comboBoxSelectN.SelectedIndex, NClickComboBox.SelectedIndex).Selected = true;
            // The selected point index goes to the renderer along with the renderer's own current
            // click.
            _renderer.SetCurrent(NClickComboBox.SelectedIndex, _renderer.PointNClicks.CurrentClick);
        }

        /// <summary>
        /// The cast means callers always get a thumbnail box, because column 0 holds Label controls
        /// and is never addressed here.
        /// </summary>
        private SelectablePictureBox GetPictureBox(int click, int point)
        {
            // Column 0 holds the click-number labels, so point p sits in column p + 1.
            // SelectedIndex is -1 when the click list is empty, so the row is clamped to 0.
            return (SelectablePictureBox)CheckBoxesTable.GetControlFromPosition(point + 1, Math.Max(click, 0));
        }

        /**
        * Methods
        *
        */
        private void Reset()
        {
            // Returns the panel to its idle layout. SetStage(BEGIN) detaches the mouse handlers
            // and clears the click combo, and then the grid is emptied down to zero rows and
            // columns.
            toolStripStatusLabel1.Text = "";
			_clickStages = ClickStage.BEGIN;
			SetStage(_clickStages);
            CheckBoxesTable.RowStyles.Clear();
            CheckBoxesTable.ColumnStyles.Clear();
            CheckBoxesTable.Controls.Clear();
            CheckBoxesTable.RowCount = 0;
            CheckBoxesTable.ColumnCount = 0;

            StartButton.Text = "Start";
        }

        /// <summary>
        /// Routes the one button either to Start or to Reset.
        /// </summary>
        void StartButtonClick(object sender, EventArgs e)
        {
            // The button text doubles as the run state: "Start" begins a run and "Reset" tears it
            // down.
            if (StartButton.Text == "Start")
            {
                Start();
            }
            else
            {
                Reset();
            }
        }

        /// <summary>
        /// Sets up a whole run. It parses the point count, picks the method, builds the grid, fills
        /// both combos, resets the renderer and switches to BEGIN_CLICK.
        /// </summary>
        private void Start()
        {
            _clickLabels.Clear();
            // The control's range is 1..10 from the designer, so a parsed value sizes the arrays
            // and the grid. If parsing fails, an error is shown and nothing is set up.
            if (int.TryParse(NumberOfPoints.Text, out _numberOfPoints))
            {
                // The flag keeps the handlers from being attached twice across repeated starts.
                // SetStage BEGIN and END detach them and clear the flag again. If no renderer
                // exists yet, nothing is attached.
                if (_renderer != null && !_mouseHandlerAdded)
                {
                    _mouseHandlerAdded = true;
                    _renderer.AMouseClicked += new MouseEventHandler(_renderer_MouseClicked);
                    _renderer.MouseMove += new MouseEventHandler(_renderer_MouseMove);
                }

                
                // Matching is done against the label array, so its order must match the combo's
                // data source: index 0 is Automatic, 1 is 3-Click and 2 is 5-Click.
                if (_clickTypeLabels[2].Equals(NClickTypeComboBox.SelectedItem as string))
                {
                    _clickType = NClickType.N5_CLICK;
                }
                else if (_clickTypeLabels[1].Equals(NClickTypeComboBox.SelectedItem as string))
                {
                    _clickType = NClickType.N3_CLICK;
                }
                else
                {
                    _clickType = NClickType.AUTOMATIC; 
                }

                // Point items are 1-based values. Four points give {1, 2, 3, 4}, which is what the
                // click handler's value-minus-one indexing relies on.
                int[] nClicksComboBoxItems = new int[_numberOfPoints];
                for (int p = 0; p < _numberOfPoints; p++)
                {
                    nClicksComboBoxItems[p] = p + 1;
                }

                // The grid is built after _clickType and _numberOfPoints are set, because both
                // size it.
                SetupCheckBoxesTable();

                // Clearing first keeps click items from an earlier run from being added to again.
                comboBoxSelectN.Items.Clear();

                // The grid already exists at this point, because binding can raise
                // NClickComboBoxSelectedIndexChanged, and that handler looks up a grid cell.
                NClickComboBox.DataSource = nClicksComboBoxItems;

                // The enum value is the number of clicks per point. 3-click adds items 1, 2 and 3,
                // and Automatic adds only item 1.
                for (int i = 1; i < (int)_clickType + 1; i++)
                {
                    comboBoxSelectN.Items.Add(i);
                }

                // Selecting the first click raises comboBoxSelectN_SelectedIndexChanged, which
                // marks the grid cell for click 1 and the current point.
                comboBoxSelectN.SelectedItem = comboBoxSelectN.Items[0];
                // Item value 1 minus one gives index 0, so every run starts at the first point.
                NClickComboBox.SelectedIndex = (int)NClickComboBox.Items[0] - 1;

                // The renderer is reset with the same point and click counts as the grid, so
                // thumbnail coordinates from MeasurementCompleted line up with grid cells.
                _renderer.Reset(_numberOfPoints, (int)_clickType);

                _clickStages = ClickStage.BEGIN_CLICK;
                // BEGIN_CLICK turns the button into Reset and locks the method and point-count
                // inputs for the rest of the run.
                SetStage(_clickStages);

				// Syncs the renderer to point 0 while keeping whatever click the renderer reports
				// after its Reset.
				_renderer.SetCurrent(NClickComboBox.SelectedIndex, _renderer.PointNClicks.CurrentClick);
                toolStripStatusLabel1.Text = "Hold shift while clicking on the image to measure a point";

            }
            else
            {
                // Nothing is built or attached on this path, and the stage stays as it was.
                MessageBox.Show("( " + NumberOfPoints.Text + " ) is not a valid number.", "Error");
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch using _clickType and _numberOfPoints, so both must be set
        /// before it is called.
        /// </summary>
        private void SetupCheckBoxesTable()
        {
            CheckBoxesTable.RowStyles.Clear();
            CheckBoxesTable.ColumnStyles.Clear();
            CheckBoxesTable.Controls.Clear();
            // There is one row per click and one column per point, plus a label column. For
            // 5-click with 4 points, that is 5 rows and 5 columns.
            CheckBoxesTable.RowCount = (int)_clickType;
            CheckBoxesTable.ColumnCount = _numberOfPoints + 1;
            // Grow-and-shrink sizing lets the grid exceed panel1, whose AutoScroll then shows
            // scroll bars.
            CheckBoxesTable.AutoSize = true;
            CheckBoxesTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // Fixed 60-pixel width for the label column that holds the click numbers.
            CheckBoxesTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60));
            for (int click = 0; click < (int)_clickType; click++)
            {
                CheckBoxesTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 60));
            
                Label lb = new Label();
                // Rows are labelled from 1, even though the row index starts at 0.
                lb.Text = (click + 1).ToString();
                lb.Dock = DockStyle.Fill;
                CheckBoxesTable.Controls.Add(lb, 0, click);

                for (int point = 0; point < _numberOfPoints; point++)
                {
                    CheckBoxesTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60));
                    SelectablePictureBox pb = new SelectablePictureBox();
                    // The Tag stores X = point and Y = click, which pictureBox_SelectedChanged
                    // reads back.
                    pb.Tag = new Point(point, click);

                    pb.SelectedChanged += new EventHandler(pictureBox_SelectedChanged);

                    pb.BorderStyle = BorderStyle.FixedSingle;
                    pb.Dock = DockStyle.Fill;
                    pb.SizeMode = PictureBoxSizeMode.Zoom;
                    // Column point + 1 matches the offset that GetPictureBox applies when it looks
                    // cells up.
                    CheckBoxesTable.Controls.Add(pb, point + 1, click);
                }
            }
        }

        /// <summary>
        /// Maps a selected thumbnail back onto the point and click combos. The Selected check sends
        /// deselections straight to the end of the method.
        /// </summary>
        private void pictureBox_SelectedChanged(object sender, EventArgs e)
        {
            SelectablePictureBox pb = sender as SelectablePictureBox;

            if (pb != null && pb.Selected)
            {
                // The Tag was set in SetupCheckBoxesTable as (point, click).
                Point p = (Point)pb.Tag;

                // Keeps a single selected thumbnail by clearing every other box.
                foreach (var box in CheckBoxesTable.Controls.OfType<SelectablePictureBox>())
                {
                    if (box != sender)
                    {
                        box.Selected = false;
                    }
                }

                // The index is applied only if the combo has that many items. After Items.Clear or
                // a shorter run, a stale tag would otherwise be out of range.
                if (comboBoxSelectN.Items.Count > p.Y)
                {
                    comboBoxSelectN.SelectedIndex = p.Y;}
                if (NClickComboBox.Items.Count > p.X)
                {
                    NClickComboBox.SelectedIndex = p.X;}
            }
        }

        /// <summary>
        /// Attached by Start and detached by SetStage BEGIN and END, so it acts only during a run.
        /// </summary>
        void _renderer_MouseMove(object sender, MouseEventArgs e)
        {
            // Mode follows the Shift key on every move, so releasing Shift leaves click mode even
            // without a key event.
            if(((int)ModifierKeys & (int)Keys.Shift) > 0)
            {
                _renderer.MeasurementMode = MeasurementMode.Point;    
                return;
            }

            _renderer.MeasurementMode = MeasurementMode.None;
        }

        /// <summary>
        /// Applies one stage's control states. Only BEGIN and END touch the mouse handlers and
        /// clear the click combo.
        /// </summary>
        private void SetStage(ClickStage stage)
        {
            switch (stage)
            {
                case ClickStage.BEGIN:
                    NClickComboBox.Enabled = false;
                    comboBoxSelectN.Enabled = false;
                    // Clearing the items can raise comboBoxSelectN_SelectedIndexChanged, with the
                    // index falling back to -1.
                    comboBoxSelectN.Items.Clear();
                    CalculateDoneButton.Enabled = false;
                    framesToContinue.Enabled = true;
                    StartButton.Text = "Start";
                    NClickTypeComboBox.Enabled = true;
                    NumberOfPoints.Enabled = true;

                    toolStripStatusLabel1.Text = "";

                    // Guards the first call from the constructor, which runs before any renderer
                    // has been found.
                    if (_renderer != null)
                    {
                        _renderer.AMouseClicked -= _renderer_MouseClicked;                        
                        _renderer.MouseMove -= _renderer_MouseMove;
                        _mouseHandlerAdded = false;
                    }
                    break;
                case ClickStage.BEGIN_CLICK: //When you start a single click
                    NClickComboBox.Enabled = true;
                    // Index 0 is Automatic, which has a single click row. Choosing a click or
                    // stepping frames has no meaning there, so both controls are disabled.
                    if (NClickTypeComboBox.SelectedIndex == 0)
                    {
                        comboBoxSelectN.Enabled = false;
                        framesToContinue.Enabled = false;
                    }
                    else
                    {
                        comboBoxSelectN.Enabled = true;
                        framesToContinue.Enabled = true;
                    }
                    StartButton.Text = "Reset";
                    NClickTypeComboBox.Enabled = false;
                    CalculateDoneButton.Enabled = false;
                    NumberOfPoints.Enabled = false;
                    break;
                case ClickStage.END_CLICK: //When you end a single click
                    NClickComboBox.Enabled = true;
                    comboBoxSelectN.Enabled = true;
                    comboBoxSelectN.Enabled = false;
                    CalculateDoneButton.Enabled = false;
                    NumberOfPoints.Enabled = false;
                    break;
                // Detaches the same handlers as BEGIN but leaves the enabled states of the other
                // controls unchanged.
                case ClickStage.END: //When finished - calc
                    comboBoxSelectN.Items.Clear();
                    NumberOfPoints.Enabled = false;
                    StartButton.Text = "Start";
                    _renderer.AMouseClicked -= _renderer_MouseClicked;                    
                    _renderer.MouseMove -= _renderer_MouseMove;
                    _mouseHandlerAdded = false;
                    break;
            }
        }

        /// <summary>
        /// Builds the fixed layout. Other code relies on NumberOfPoints ranging from 1 to 10 and on
        /// framesToContinue ranging from 0 to 10, since its minimum is left at the default. It also
        /// relies on comboBoxSelectN's SelectedIndexChanged being wired here rather than in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ClickUITab = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.framesToContinue = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelSelectMethod = new System.Windows.Forms.Label();
            this.NClickTypeComboBox = new System.Windows.Forms.ComboBox();
            this.labelNrOfPoints = new System.Windows.Forms.Label();
            this.NumberOfPoints = new System.Windows.Forms.NumericUpDown();
            this.StartButton = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.CalculateDoneButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelSelectPoint = new System.Windows.Forms.Label();
            this.NClickComboBox = new System.Windows.Forms.ComboBox();
            this.comboBoxSelectN = new System.Windows.Forms.ComboBox();
            this.labelSelectN = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.CheckBoxesTable = new System.Windows.Forms.TableLayoutPanel();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ClickUITab.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.framesToContinue)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumberOfPoints)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.MainTabControl.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ClickUITab
            // 
            this.ClickUITab.BackColor = System.Drawing.SystemColors.Control;
            this.ClickUITab.Controls.Add(this.tableLayoutPanel1);
            this.ClickUITab.Location = new System.Drawing.Point(4, 22);
            this.ClickUITab.Name = "ClickUITab";
            this.ClickUITab.Padding = new System.Windows.Forms.Padding(3);
            this.ClickUITab.Size = new System.Drawing.Size(1168, 156);
            this.ClickUITab.TabIndex = 0;
            this.ClickUITab.Text = "Multi Click Measurement";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel1.Controls.Add(this.groupBox5, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox4, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox3, 3, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1162, 150);
            this.tableLayoutPanel1.TabIndex = 28;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.framesToContinue);
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox5.Location = new System.Drawing.Point(193, 3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(184, 144);
            this.groupBox5.TabIndex = 28;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Options";
            // 
            // framesToContinue
            // 
            this.framesToContinue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.framesToContinue.Location = new System.Drawing.Point(111, 19);
            this.framesToContinue.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.framesToContinue.Name = "framesToContinue";
            this.framesToContinue.Size = new System.Drawing.Size(59, 20);
            this.framesToContinue.TabIndex = 20;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Frames to continue:";
            this.toolTip1.SetToolTip(this.label1, "The number of frames to move forward after each measurement");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelSelectMethod);
            this.groupBox1.Controls.Add(this.NClickTypeComboBox);
            this.groupBox1.Controls.Add(this.labelNrOfPoints);
            this.groupBox1.Controls.Add(this.NumberOfPoints);
            this.groupBox1.Controls.Add(this.StartButton);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(184, 144);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Type";
            // 
            // labelSelectMethod
            // 
            this.labelSelectMethod.AutoSize = true;
            this.labelSelectMethod.Location = new System.Drawing.Point(50, 21);
            this.labelSelectMethod.Name = "labelSelectMethod";
            this.labelSelectMethod.Size = new System.Drawing.Size(46, 13);
            this.labelSelectMethod.TabIndex = 18;
            this.labelSelectMethod.Text = "Method:";
            // 
            // NClickTypeComboBox
            // 
            this.NClickTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.NClickTypeComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NClickTypeComboBox.FormattingEnabled = true;
            this.NClickTypeComboBox.Location = new System.Drawing.Point(104, 18);
            this.NClickTypeComboBox.Name = "NClickTypeComboBox";
            this.NClickTypeComboBox.Size = new System.Drawing.Size(65, 21);
            this.NClickTypeComboBox.TabIndex = 10;
            // 
            // labelNrOfPoints
            // 
            this.labelNrOfPoints.AutoSize = true;
            this.labelNrOfPoints.Location = new System.Drawing.Point(6, 50);
            this.labelNrOfPoints.Name = "labelNrOfPoints";
            this.labelNrOfPoints.Size = new System.Drawing.Size(90, 13);
            this.labelNrOfPoints.TabIndex = 19;
            this.labelNrOfPoints.Text = "Number of points:";
            // 
            // NumberOfPoints
            // 
            this.NumberOfPoints.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NumberOfPoints.Location = new System.Drawing.Point(102, 48);
            this.NumberOfPoints.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.NumberOfPoints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NumberOfPoints.Name = "NumberOfPoints";
            this.NumberOfPoints.Size = new System.Drawing.Size(67, 20);
            this.NumberOfPoints.TabIndex = 16;
            this.NumberOfPoints.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // StartButton
            // 
            this.StartButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.StartButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartButton.Location = new System.Drawing.Point(3, 104);
            this.StartButton.Name = "StartButton";
            this.StartButton.Size = new System.Drawing.Size(178, 37);
            this.StartButton.TabIndex = 13;
            this.StartButton.Text = "Start";
            this.StartButton.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.CalculateDoneButton);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox4.Location = new System.Drawing.Point(975, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(184, 144);
            this.groupBox4.TabIndex = 27;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Result";
            // 
            // CalculateDoneButton
            // 
            this.CalculateDoneButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.CalculateDoneButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CalculateDoneButton.Location = new System.Drawing.Point(3, 104);
            this.CalculateDoneButton.Name = "CalculateDoneButton";
            this.CalculateDoneButton.Size = new System.Drawing.Size(178, 37);
            this.CalculateDoneButton.TabIndex = 17;
            this.CalculateDoneButton.Text = "Calculate";
            this.CalculateDoneButton.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelSelectPoint);
            this.groupBox2.Controls.Add(this.NClickComboBox);
            this.groupBox2.Controls.Add(this.comboBoxSelectN);
            this.groupBox2.Controls.Add(this.labelSelectN);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(383, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(184, 144);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Select Points";
            // 
            // labelSelectPoint
            // 
            this.labelSelectPoint.AutoSize = true;
            this.labelSelectPoint.Location = new System.Drawing.Point(6, 50);
            this.labelSelectPoint.Name = "labelSelectPoint";
            this.labelSelectPoint.Size = new System.Drawing.Size(34, 13);
            this.labelSelectPoint.TabIndex = 20;
            this.labelSelectPoint.Text = "Point:";
            // 
            // NClickComboBox
            // 
            this.NClickComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.NClickComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NClickComboBox.FormattingEnabled = true;
            this.NClickComboBox.Location = new System.Drawing.Point(88, 47);
            this.NClickComboBox.Name = "NClickComboBox";
            this.NClickComboBox.Size = new System.Drawing.Size(90, 21);
            this.NClickComboBox.TabIndex = 11;
            // 
            // comboBoxSelectN
            // 
            this.comboBoxSelectN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectN.FormattingEnabled = true;
            this.comboBoxSelectN.Location = new System.Drawing.Point(88, 18);
            this.comboBoxSelectN.Name = "comboBoxSelectN";
            this.comboBoxSelectN.Size = new System.Drawing.Size(90, 21);
            this.comboBoxSelectN.TabIndex = 22;
            this.comboBoxSelectN.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectN_SelectedIndexChanged);
            // 
            // labelSelectN
            // 
            this.labelSelectN.AutoSize = true;
            this.labelSelectN.Location = new System.Drawing.Point(6, 21);
            this.labelSelectN.Name = "labelSelectN";
            this.labelSelectN.Size = new System.Drawing.Size(33, 13);
            this.labelSelectN.TabIndex = 21;
            this.labelSelectN.Text = "Click:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panel1);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(573, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(396, 144);
            this.groupBox3.TabIndex = 26;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Status";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.CheckBoxesTable);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(390, 125);
            this.panel1.TabIndex = 24;
            // 
            // CheckBoxesTable
            // 
            this.CheckBoxesTable.ColumnCount = 2;
            this.CheckBoxesTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CheckBoxesTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CheckBoxesTable.Location = new System.Drawing.Point(0, 0);
            this.CheckBoxesTable.Name = "CheckBoxesTable";
            this.CheckBoxesTable.RowCount = 2;
            this.CheckBoxesTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CheckBoxesTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CheckBoxesTable.Size = new System.Drawing.Size(670, 147);
            this.CheckBoxesTable.TabIndex = 23;
            // 
            // MainTabControl
            // 
            this.MainTabControl.Controls.Add(this.ClickUITab);
            this.MainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MainTabControl.Location = new System.Drawing.Point(0, 0);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(1176, 182);
            this.MainTabControl.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 182);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1176, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // NClickMeasurement
            // 
            this.Controls.Add(this.MainTabControl);
            this.Controls.Add(this.statusStrip1);
            this.Name = "NClickMeasurement";
            this.Size = new System.Drawing.Size(1176, 204);
            this.ClickUITab.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.framesToContinue)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumberOfPoints)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.MainTabControl.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /**
         * IVisualizer Members
         */
        public void Init()
        {
            // Any run left in progress will show Start on the button after this call.
            StartButton.Text = "Start";

            // A null layer marks the first Init. Events are subscribed and the layer is added only
            // once, while SetLayer runs on every call.
            if (_nclickLayer == null)
            {
                _mediator.LayerManager.LayerSelected += new LayerManagerLayerSelectedDelegate(LayerManager_LayerSelected);
                _mediator.LayerManager.LayerRemovedEvent += new LayerManagerLayerRemovedDelegate(LayerManager_LayerRemovedEvent);

                // This call expects an OpenGL provider to be registered. FirstOrDefault returns
                // null otherwise, and the next line subscribes to it.
                _layerRendererProvider = _mediator.LayerRendererManager.Providers.OfType<OpenGlRendererProvider>().FirstOrDefault();
                _layerRendererProvider.CollectionChanged += new CollectionChanged(Provider_CollectionChanged);

                // Created once, and it doubles as the first-Init flag. Close later passes it to
                // the renderer manager's Delete.
                _nclickLayer = new NClickLayer();
                _mediator.LayerManager.Add(_nclickLayer);
            }

            // Runs on every Init, so the panel's enabled state follows whichever layer is selected
            // at that moment.
            SetLayer(_mediator.LayerManager.Selected);
        }
        /// <summary>
        /// Stays null until the first Init, which is what the first-Init check in Init tests.
        /// </summary>
        private NClickLayer _nclickLayer;

        /// <summary>
        /// Enables or disables the whole panel for the given layer and hands an editable layer to
        /// the renderer.
        /// </summary>
        public void SetLayer(ILayer layer)
        {
            // Layer events may arrive off the UI thread. The call is marshalled so that the
            // Enabled and renderer changes happen on the control's thread.
            if (this.InvokeRequired)
            {
                // Invoke waits for the marshalled call, which then runs on the UI thread and takes
                // the other branch.
                this.Invoke(new Action(()
                    => { SetLayer(layer); }));

                return;
            }


            // The panel is usable only with an editable layer and a renderer already found.
            // Otherwise it is disabled.
            if (layer != null && layer is IEditLayer && _renderer != null)
            {
                // The renderer receives the layer before the panel becomes usable, so a run
                // measures on the layer selected at that time.
                _renderer.EditLayer = layer as IEditLayer;
                this.Enabled = true;
            }
            else
            {
                this.Enabled = false;
            }

        }
        /// <summary>
        /// Only the removal of an NClickLayer closes the panel. Other layer removals are ignored.
        /// </summary>
        void LayerManager_LayerRemovedEvent(ILayerManager layermanager, ILayer layer)
        {
            if (layer is NClickLayer)
            {


                // Removing this panel's layer tears down all its subscriptions.
                Close();

            }
        }

        /// <summary>
        /// Every selection change in the layer manager re-checks whether the panel should be
        /// enabled.
        /// </summary>
        void LayerManager_LayerSelected(ILayerManager layermanager, ILayer layer)
        {
            SetLayer(layer);
        }

        /// <summary>
        /// Called when the OpenGL provider's renderer collection changes. It binds the panel to the
        /// first NClickInMeterLayerRenderer found there.
        /// </summary>
        void Provider_CollectionChanged()
        {
            try
            {
                // Disposing the locked collection releases it even when the lookup throws.
                using (ILockedLayerRendererCollection collection = _layerRendererProvider.Get())
                {                    
                    NClickInMeterLayerRenderer nclickInMeterLayerRenderer = collection.Renderers.OfType<NClickInMeterLayerRenderer>().FirstOrDefault();
                    // Comparing references means MeasurementCompleted is subscribed once per
                    // renderer instance, not on every collection change.
                    if (nclickInMeterLayerRenderer != null && _renderer != nclickInMeterLayerRenderer)
                    {
                        _renderer = nclickInMeterLayerRenderer;
                        // The mediator is handed to the renderer before the completion event is
                        // subscribed.
                        _renderer.Mediator = _mediator;
                        _renderer.MeasurementCompleted += new NClickInMeterLayerRenderer.MeasurementCompleteDelegate(MeasurementCompleted);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors are written to the console and swallowed, so _renderer keeps its previous
                // value.
                System.Console.WriteLine("NClickMeasurement :: " + e);
                return;
            }

            
        }

        /**
         * Can do any cleanup here that is nessessary
         *
         */
        public void Close()
        {
            // Undoes the subscriptions made in Init, and so expects Init to have run and set the
            // provider.
            _layerRendererProvider.CollectionChanged -= Provider_CollectionChanged;
            _mediator.LayerManager.LayerSelected -= LayerManager_LayerSelected;
            _mediator.LayerManager.LayerRemovedEvent -= LayerManager_LayerRemovedEvent;
            _mediator.LayerRendererManager.Delete(_nclickLayer);
        }

        /// <summary>
        /// Handler for the renderer's completion event, called once for each recorded measurement.
        /// </summary>
        private void MeasurementCompleted(NClick click)
        {
            // Calculate is enabled as soon as every point and click is recorded.
            if (_renderer.PointNClicks.Complete)
            {
                CalculateDoneButton.Enabled = true;

                // Once the set is complete, the cell of the final measurement is deselected.
                GetPictureBox(click.Click, click.Point).Selected = false;
            }            

            // Every completed measurement gets its thumbnail, whether or not the set is complete.
            DisplayThumbnail(click);

            // With the text set to Start, the next button press calls Start rather than Reset.
            StartButton.Text = "Start";
        }

        private void DisplayThumbnail(NClick click)
        {
            // GetPictureBox treats the measurement's Click and Point as zero-based row and point
            // indices, which matches the counts passed to the renderer's Reset.
            SelectablePictureBox pb = GetPictureBox(click.Click, click.Point);
            // The thumbnail goes into the cell addressed by the measurement's own click and point,
            // not the current selection.
            pb.OwnImage(click.Thumbnail);
        }

    }
}
