/*
 * Lets the user pick a feed, format and transport from combo boxes, and adds a connected service
 * view for each Create click. The three provider dictionaries are filled once in the mediator
 * constructor and supply only display names and descriptions; each click builds fresh instances
 * through the providers instead. Each selection handler maps the chosen name back to an enum key,
 * stores it under _lock and refreshes the info text. The same keys are exposed through
 * IServiceSelectionContext to the view builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Visualizers.Interfaces;
using Core.Visualizers.FrameFeed.Services;
using Core.Visualizers.FrameFeed.Events;
using Core.Utils.Types;
using Core.Visualizers.FrameFeed.Transports;
using Core.Visualizers.FrameFeed.Controls;
using Core.Visualizers.FrameFeed.Formats;
using Core.Visualizers.FrameFeed.Feeds;

namespace Core.Visualizers.FrameFeed
{
    public partial class FrameFeedControl : UserControl, IVisualizer, IFrameFeedContainer, IServiceSelectionContext
    {
        /// <summary>
        /// Guards the selected keys while a handler writes them and while Create reads them.
        /// </summary>
        private Object _lock = new Object();
        private IMediator _mediator;
        private Dictionary<FormatProvider.Formats, IFormat> _formats;
        private Dictionary<FeedType, IFeed> _feeds;
        private Dictionary<TransportProvider.Transports, ITransport> _transports;

        /// <summary>
        /// These hold each enum's default value until the matching combo box raises
        /// SelectedIndexChanged.
        /// </summary>
        private FormatProvider.Formats _selectedFormat;
        private FeedType _selectedFeed;
        private TransportProvider.Transports _selectedTransport;

        public FrameFeedControl()
        {
            InitializeComponent();
        }

        public FrameFeedControl(IMediator mediator)
        {
            InitializeComponent();
            _mediator = mediator;
            _formats = Core.Visualizers.FrameFeed.Formats.FormatProvider.Available();
            _feeds = Core.Visualizers.FrameFeed.Feeds.FeedProvider.Available();
            _transports = Core.Visualizers.FrameFeed.Transports.TransportProvider.Available();

       
            // The handlers below match SelectedItem against these same Name strings, so if two
            // entries share a name the first match wins.
            comboBoxFeeds.DataSource = _feeds.Select(x => x.Value.Name).ToList();
            comboBoxFormat.DataSource = _formats.Select(x => x.Value.Name).ToList();
            comboBoxTransports.DataSource = _transports.Select(x => x.Value.Name).ToList();
        }

        public void Init()
        {
        }

        public void Close()
        {
        }

        public string VisualizerName
        {
            get { return "Frame Feed"; }
        }

        private void buttonCreate_Click(object sender, EventArgs e)
        {
            // With the designer constructor there is no mediator, and the click is ignored.
            if (_mediator != null) { 
            lock (_lock)
            {
                    // These are new instances on each click, so every view gets its own feed,
                    // format and transport; the dictionary entries are not used here.
                    IFeed feed = FeedProvider.Create(_selectedFeed);
                    IFormat format = FormatProvider.Create(_selectedFormat);
                    ITransport transport = TransportProvider.Create(_selectedTransport);
                    // The feed is connected before the view exists, and the view receives the
                    // transport and feed only after it has been added to the panel.
                    feed.Connect(_mediator, format, transport, _selectedFeed);
                    IServiceView view = ServiceViewBuilder.Create(this);
                    // The cast requires ServiceViewBuilder to return a Control; any other
                    // IServiceView throws InvalidCastException.
                    flowLayoutPanel1.Controls.Add((Control)view);
                    view.TransportView.SetTransport(transport);
                    view.SetFeed(feed);
                }
            }
        }

        public void Remove(IFrameService service)
        {
        }

        private void UpdateInfo()
        {
            StringBuilder builder = new StringBuilder();
            // Indexes by the stored keys, so a key absent from a dictionary throws
            // KeyNotFoundException.
            builder.AppendLine(_feeds[_selectedFeed].Description);
            builder.AppendLine(_formats[_selectedFormat].Description);
            builder.AppendLine(_transports[_selectedTransport].Description);
            textBoxServiceInfo.Text = builder.ToString();
        }



        private void comboBoxFeeds_SelectedIndexChanged(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // Finds the entry whose Name equals the shown string; with no match FirstOrDefault
                // yields a default pair whose Key is the enum's zero value.
                var value = comboBoxFeeds.SelectedItem; KeyValuePair<FeedType, IFeed> feed = _feeds.FirstOrDefault(x => x.Value.Name.Equals(value));
                _selectedFeed = feed.Key;
            }
            // Runs after the lock is released.
            UpdateInfo();
        }

        private void comboBoxTransports_SelectedIndexChanged(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // For example, selecting "UDP-Transport" maps to Transports.UDP.
                var value = comboBoxTransports.SelectedItem; KeyValuePair<TransportProvider.Transports, ITransport> transport = _transports.FirstOrDefault(x => x.Value.Name.Equals(value));
                _selectedTransport = transport.Key;
            }
            UpdateInfo();
        }





        private void comboBoxFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            lock (_lock)
            {
                var value = comboBoxFormat.SelectedItem; KeyValuePair<FormatProvider.Formats, IFormat> format = _formats.FirstOrDefault(x => x.Value.Name.Equals(value));
                _selectedFormat = format.Key;
            }
            UpdateInfo();
        }

     
        public FormatProvider.Formats SelectedFormat
        {
            get { return _selectedFormat; }
        }

       

        public FeedType SelectedFeed
        {
            get { return _selectedFeed; }
        }

        public TransportProvider.Transports SelectedTransport
        {
            get { return _selectedTransport; }
        }

        public IMediator Mediator
        {
            get
            {
                return _mediator;
            }

         
        }
    }
}
