using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Visualizers.FrameFeed.Transports;

namespace Core.Visualizers.FrameFeed.Controls
{
    /// <summary>
    /// Shows each setting of a transport (for UDP: host and port) as a label and a text box;
    /// Commit writes the text boxes back into the transport's settings.
    /// </summary>
    public class TransportView : TableLayoutPanel, ITransportView
    {
        private ITransport _transport;
        private readonly Dictionary<string, TextBox> _boxes = new Dictionary<string, TextBox>();

        public TransportView()
        {
            ColumnCount = 2;
            AutoSize = true;
        }

        public TransportProvider.Transports Transport { get; set; }

        public void Parent(IServiceView view)
        {
        }

        public void SetTransport(ITransport tp)
        {
            _transport = tp;
            Controls.Clear();
            _boxes.Clear();
            foreach (var setting in tp.Settings)
            {
                var box = new TextBox { Name = setting.Key, Text = setting.Value };
                _boxes[setting.Key] = box;
                Controls.Add(new Label { Text = setting.Key, AutoSize = true });
                Controls.Add(box);
            }
        }

        public void Commit()
        {
            if (_transport == null)
                return;
            foreach (var box in _boxes.ToList())
            {
                _transport.Settings[box.Key] = box.Value.Text;
            }
        }
    }
}
