using System;
using System.Windows.Forms;

namespace Core.Visualizers.FrameFeed.Controls
{
    /// <summary>
    /// The panel of one created feed: its feed, format and transport sub-views, a Start button
    /// and a status line. Start commits the transport settings and starts the feed.
    /// </summary>
    public class ServiceView : GroupBox, IServiceView
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
        private readonly Label _status = new Label { AutoSize = true };
        private readonly Button _start = new Button { Text = "Start", Name = "Start" };
        private IFeed _feed;

        public ServiceView()
        {
            Text = "Feed";
            AutoSize = true;
            Controls.Add(_panel);
            _start.Click += OnStartClick;
        }

        public IFeedView FeedView { get; private set; }
        public ITransportView TransportView { get; private set; }
        public IFormatView FormatView { get; private set; }

        public void SetFeedControl(IFeedView view)
        {
            FeedView = view;
            Add(view as Control);
            view.Parent(this);
        }

        public void SetTransportControl(ITransportView view)
        {
            TransportView = view;
            Add(view as Control);
            view.Parent(this);
        }

        public void SetFormatControl(IFormatView view)
        {
            FormatView = view;
            Add(view as Control);
            view.Parent(this);
        }

        public void SetStatus(string status)
        {
            _status.Text = status;
        }

        /// <summary>
        /// The Start button and the status line come after the sub-views once a feed is set.
        /// </summary>
        public void SetFeed(IFeed feed)
        {
            _feed = feed;
            Text = feed.Name;
            _panel.Controls.Add(_start);
            _panel.Controls.Add(_status);
            SetStatus("Stopped");
        }

        private void Add(Control control)
        {
            if (control != null)
                _panel.Controls.Add(control);
        }

        private void OnStartClick(object sender, EventArgs e)
        {
            try
            {
                TransportView.Commit();
                _feed.Start();
                _start.Enabled = false;
                SetStatus("Running");
            }
            catch (Exception ex)
            {
                SetStatus("Failed: " + ex.Message);
            }
        }
    }
}
