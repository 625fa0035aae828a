using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Provides the ability for ToolStrips to "float" over their parent form.
    /// </summary>
    [ProvideProperty("CanFloat", typeof(ToolStrip))]
    public class ToolStripFloater : Component, IExtenderProvider
    {
        /// <summary>
        /// Pixels past a panel's edge within which a floating strip still joins it; 25 matches
        /// SensorRange's DefaultValue.
        /// </summary>
        private int sensorRange = 25;

        // stores keys using extendee ToolStrip, and values using canFloat property.
        private Hashtable floaters = new Hashtable();


        /// <summary>
        /// Instantiates a new ToolStripFloater.
        /// </summary>
        public ToolStripFloater()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Instantiates a new ToolStripFloater and adds it to the specified container.
        /// </summary>
        /// <param name="container">The IContainer to add this component to.</param>
        public ToolStripFloater(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }


        /// <summary>
        /// Determines which controls can be provided the CanFloat extended property. 
        /// We specifically exclude ContextMenuStrips because they will never allow full 
        /// extension of this functionality. MenuStrips, where of type ToolStrip, are 
        /// supported. StatusStrips, also ToolStrips, will fail remoting, so we exclude
        /// them.
        /// </summary>
        /// <param name="extendee">The object being asked if it can receive functionality.</param>
        /// <returns>True if this control can receive the extended property, false otherwise.</returns>
        public bool CanExtend(object extendee)
        {
            // all controls except StatusStrips and ContextMenuStrips.
            return !(extendee is StatusStrip) && !(extendee is ContextMenuStrip);
        }


        /// <summary>
        /// Gets or sets the distance that a floating ToolStrip needs 
        /// to be from a ToolStripPanel to "join" with it.
        /// </summary>
        [Description("Specifies the distance from a ToolStripPanel that causes a floating ToolStrip to join it."), Category("Behavior"), DefaultValue(25)]
        public int SensorRange
        {
            get { return sensorRange; }
            set { sensorRange = value; }
        }


        /// <summary>
        /// Gets the value for the extended property CanFloat.
        /// </summary>
        /// <param name="extendee">The extendee object being asked for its CanFloat value.</param>
        /// <returns>True if the extendee can float, false otherwise.</returns>
        [Description("Specifies whether or not this ToolStrip supports floating."), DefaultValue(false), Category("Behavior"), DisplayName("CanFloat")]
        public bool GetCanFloat(ToolStrip extendee)
        {
            // A strip that was never set gives null, which Convert.ToBoolean turns into false,
            // matching DefaultValue(false).
            return Convert.ToBoolean(floaters[extendee]);
        }


        /// <summary>
        /// Sets the CanFloat extended property for an extendee.
        /// </summary>
        /// <param name="extendee">The extendee whose CanFloat property is to be set.</param>
        /// <param name="value">A boolean value.</param>
        public void SetCanFloat(ToolStrip extendee, object value)
        {
            // A null value forgets the strip and unhooks EndDrag; any other value is stored as a
            // bool and hooks EndDrag.
            if (value == null)
            {
                floaters.Remove(extendee);
                if (!DesignMode) extendee.EndDrag -= new EventHandler(toolStrip_EndDrag);
            }
            else
            {
                floaters[extendee] = Convert.ToBoolean(value);
                // In design mode only the value is recorded; drag handling is wired at run time
                // only.
                if (!DesignMode) extendee.EndDrag += new EventHandler(toolStrip_EndDrag);
            }
        }


        // Raised when any ToolStrip whose CanFloat 
        // property has been set ends the drag event.
        private void toolStrip_EndDrag(object sender, EventArgs e)
        {
            ToolStrip strip = (ToolStrip)sender;

            // bail if this strip's CanFloat value is false
            if (!GetCanFloat(strip)) return;

            // bail if we aren't talking about a ToolStripPanel inside a ToolStripContainer
            if (!(strip.Parent is ToolStripPanel) || !(strip.Parent.Parent is ToolStripContainer)) return;

            // determine if we need to float this strip.
            Point cursorClientPoint = strip.Parent.PointToClient(Cursor.Position);
            // Only a drop outside the parent panel's client area floats the strip; a drop inside
            // does nothing here.
            if (!strip.Parent.ClientRectangle.Contains(cursorClientPoint))
            {
                // show a ToolStripFloaterForm.
                Form f = strip.FindForm();
                // The new form pulls the strip off its panel in its constructor; showing it owned
                // by the strip's form keeps it above that form.
                ToolStripFloaterForm form = new ToolStripFloaterForm(strip, sensorRange);
                form.Show(f);
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }

    // displays a form that contains a floating ToolStrip.
    class ToolStripFloaterForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private ToolStrip strip;
        private int sensorRange;

        private bool floating = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ToolStripFloaterForm(ToolStrip strip, int sensorRange)
        {
            this.InitializeComponent();

            // Assumes the strip sits in a ToolStripPanel inside a ToolStripContainer; any other
            // grandparent makes this cast throw InvalidCastException.
            this.toolStripContainer = (System.Windows.Forms.ToolStripContainer)strip.Parent.Parent;
            this.strip = strip;
            this.sensorRange = sensorRange;

            // remember the dimensions of the ToolStrip that is floating.
            Orientation orientation = this.strip.Orientation;
            // Read before the strip is moved to this form, since re-parenting and docking can
            // change both values.
            Size stripSize = this.strip.Size;

            // position this form where the user let go of the mouse.
            this.Location = Cursor.Position;

            // The client area matches the strip exactly, so the border sits outside it.
            this.SetClientSizeCore(stripSize.Width, stripSize.Height);

            // set the form text as the ToolStrip text.
            this.Text = !String.IsNullOrEmpty(this.strip.Text) ? this.strip.Text : "Toolbar";

            // initially join with the form before showing.
            JoinWithForm();

            // docking must happen after we move the strip to the form, or it will be a (1,1) floating point above the form.
            this.strip.Location = new Point(0, 0);
            // A vertical strip docks left so it stays vertical; a horizontal one docks to the top.
            this.strip.Dock = (orientation == Orientation.Vertical) ? DockStyle.Left : DockStyle.Top;

            // Set last. Until now Move events are ignored and the join methods leave Visible
            // alone, so the constructor's own positioning neither re-docks the strip nor shows the
            // form early.
            this.floating = true;

            strip.VisibleChanged += new EventHandler(strip_VisibleChanged);
        }

        private void strip_VisibleChanged(object sender, EventArgs e)
        {
            // Ignored once the strip has docked back into a panel.
            if (this.strip.Parent == this)
            {
                this.Visible = this.strip.Visible;
            }
        }

        private void ToolStripFloaterForm_Move(object sender, EventArgs e)
        {
            // bail out if we are not floating
            if (!this.floating) return;

            // The strip only re-parents when cursor and strip disagree, so repeated Move events
            // while it stays on one side leave it where it is.
            System.Windows.Forms.ToolStripPanel panelToJoin = ToolStripPanelFromCursorPosition;

            // determine if we should join the panel, or float
            if (ToolStripOnForm && panelToJoin != null)
            {
                JoinWithToolStripPanel(panelToJoin);
            }
            else if (!ToolStripOnForm && panelToJoin == null)
            {
                JoinWithForm();
            }
        }

        private void ToolStripFloaterForm_MouseUp(object sender, MouseEventArgs e)
        {
            // The form closes only once the strip has left it; while it still holds the strip it
            // stays open.
            if (!ToolStripOnForm) this.Close();
        }

        /// <summary>
        /// Gets whether the ToolStrip is on this form.
        /// </summary>
        private bool ToolStripOnForm
        {
            get { return this.Controls.Contains(this.strip); }
        }

        /// <summary>
        /// Gets the ToolStripPanel (if any) the cursor is over on the form.
        /// </summary>
        private System.Windows.Forms.ToolStripPanel ToolStripPanelFromCursorPosition
        {
            get
            {
                Point cursorClientPoint = toolStripContainer.PointToClient(Cursor.Position);
                // Outside the container no panel is returned, so the strip keeps floating.
                if (!toolStripContainer.ClientRectangle.Contains(cursorClientPoint)) return null;
                // A side counts as hit from the container edge to sensorRange pixels past that
                // panel's inner edge, and only if the panel is visible. Example: top panel 25 high
                // and range 25 give a Y from 0 to 50. Sides are tested top, bottom, left, right,
                // so a corner goes to top or bottom first.
                if (cursorClientPoint.Y <= toolStripContainer.TopToolStripPanel.Height + sensorRange && cursorClientPoint.Y >= 0 && toolStripContainer.TopToolStripPanelVisible) return toolStripContainer.TopToolStripPanel;
                if (cursorClientPoint.Y >= toolStripContainer.BottomToolStripPanel.Top - sensorRange && cursorClientPoint.Y <= toolStripContainer.BottomToolStripPanel.Top + toolStripContainer.BottomToolStripPanel.Height && toolStripContainer.BottomToolStripPanelVisible) return toolStripContainer.BottomToolStripPanel;
                if (cursorClientPoint.X <= toolStripContainer.LeftToolStripPanel.Width + sensorRange && cursorClientPoint.X >= 0 && toolStripContainer.LeftToolStripPanelVisible) return toolStripContainer.LeftToolStripPanel;
                if (cursorClientPoint.X >= toolStripContainer.RightToolStripPanel.Left - sensorRange && cursorClientPoint.X <= toolStripContainer.RightToolStripPanel.Left + toolStripContainer.RightToolStripPanel.Width && toolStripContainer.RightToolStripPanelVisible) return toolStripContainer.RightToolStripPanel;
                return null;
            }
        }

        private void JoinWithToolStripPanel(System.Windows.Forms.ToolStripPanel panelToJoin)
        {
            this.Controls.Remove(strip);
            // Using Rows.Length as the row index places the strip in a new row after the existing
            // ones.
            panelToJoin.Join(strip, panelToJoin.Rows.Length);
            if (this.floating) this.Visible = false;
        }

        private void JoinWithForm()
        {
            // Detaches the strip from its current parent first; the constructor relies on this to
            // pull the strip out of its panel.
            strip.Parent.Controls.Remove(strip);
            this.Controls.Add(strip);
            if (this.floating) this.Visible = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ToolStripFloaterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(183, 43);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToolStripFloaterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ToolStripFloater Container";
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ToolStripFloaterForm_MouseUp);
            this.Move += new System.EventHandler(this.ToolStripFloaterForm_Move);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
