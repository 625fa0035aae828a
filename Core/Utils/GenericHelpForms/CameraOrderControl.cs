/*
 * Gathers the camera windows of all camera servers into one list sorted by DrawingOrder and lets
 * the user move the selected window with Up and Down. Each move renumbers every window in list
 * order and hands the reordered list to CameraOrderChanged, if it is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Models.Types;
using Core.Utils.Types;

namespace Core.Utils.GenericHelpForms
{
    /// <summary>
    /// Lists the cameras in drawing order; moving one up or down renumbers DrawingOrder from 1
    /// and reports the new order.
    /// </summary>
    public class CameraOrderControl : UserControl
    {
        private readonly ListBox _cameras = new ListBox { Location = new Point(3, 3), Size = new Size(300, 300), DisplayMember = "ID" };

        public CameraOrderChangedDelegate CameraOrderChanged { get; set; }

        public CameraOrderControl()
        {
            var up = new Button { Text = "Up", Location = new Point(310, 3) };
            var down = new Button { Text = "Down", Location = new Point(310, 33) };
            up.Click += (s, e) => MoveCamera(-1);
            down.Click += (s, e) => MoveCamera(1);
            Controls.Add(_cameras);
            Controls.Add(up);
            Controls.Add(down);
        }

        public void SetCameraWindows(CameraServerConfiguration serverConfig, SerializebleImageArray imageArray)
        {
            _cameras.Items.Clear();
            // Windows from all servers are merged before sorting. OrderBy is stable, so windows
            // with equal DrawingOrder keep their server order.
            foreach (var window in serverConfig.CameraServers.SelectMany(s => s.CameraWindowConfiguration.CameraWindows).OrderBy(w => w.DrawingOrder))
                _cameras.Items.Add(window);
        }

        private void MoveCamera(int step)
        {
            // step is -1 for Up and +1 for Down. Nothing happens when no window is selected or
            // when the move would leave the list; for example, Up on index 0 gives target -1.
            int index = _cameras.SelectedIndex, target = index + step;
            if (index < 0 || target < 0 || target >= _cameras.Items.Count)
                return;

            var window = _cameras.Items[index];
            _cameras.Items.RemoveAt(index);
            _cameras.Items.Insert(target, window);
            _cameras.SelectedIndex = target;

            // Every window is renumbered, not just the two that moved, so no gaps or duplicates
            // remain. For example, with A, B, C and B moved up, the result is B=1, A=2, C=3.
            var order = _cameras.Items.Cast<CameraWindow>().ToList();
            for (int i = 0; i < order.Count; i++)
                order[i].DrawingOrder = i + 1;
            if (CameraOrderChanged != null)
                CameraOrderChanged(order);
        }
    }
}
