/*
 * Relays the mediator's events to a transport. Each event goes to the format's Transform, the
 * format raises NewPayload, and OnNewPayload sends that payload through the transport. Connect
 * must come first: Start returns early until a mediator is set, then initializes the transport
 * once and subscribes to exactly one mediator event. The type given to Connect picks that event,
 * while the type given to the constructor only picks Name and Description. Dispose detaches the
 * mediator handlers.
 */
using System;
using Core.Layers.Interfaces;
using Core.Visualizers.FrameFeed.Events;
using Core.Visualizers.FrameFeed.Transports;

namespace Core.Visualizers.FrameFeed.Feeds
{
    /// <summary>
    /// Feeds the mediator's new frames (FRAME) or play direction changes (PLAYMODE) through the
    /// format to the transport. Connect wires the parts, Start opens the transport and begins
    /// listening; a second Start does nothing.
    /// </summary>
    public class MediatorFeed : IFeed, IDisposable
    {
        private readonly FeedType _type;
        private IMediator _mediator;
        private IFormat _format;
        private ITransport _transport;
        /// <summary>
        /// Set by Connect; Start reads it to choose between NewFrame and NewPlayDirection.
        /// </summary>
        private FeedType _connectedType;
        private bool _started;

        public MediatorFeed(FeedType type)
        {
            _type = type;
        }

        public string Name
        {
            get { return _type == FeedType.FRAME ? "Frames" : "Play direction"; }
        }

        public string Description
        {
            get
            {
                return _type == FeedType.FRAME
                    ? "Feeds every new frame of the player."
                    : "Feeds every change of the play direction.";
            }
        }

        public void Connect(IMediator me, IFormat f, ITransport t, FeedType type)
        {
            _mediator = me;
            _format = f;
            _transport = t;
            _connectedType = type;
            // The transport is told which format produces its payloads before any payload can
            // arrive.
            _transport.OutputFormat = f;
            _format.NewPayload += OnNewPayload;
        }

        public void Start()
        {
            // Repeated Starts, or a Start before Connect, do nothing.
            if (_started || _mediator == null)
                return;
            _started = true;
            _transport.Init();
            if (_connectedType == FeedType.FRAME)
                _mediator.NewFrame += OnNewFrame;
            else
                _mediator.NewPlayDirection += OnNewPlayDirection;
        }

        public void Dispose()
        {
            if (_started)
            {
                // Both handlers are removed, so Dispose does not need to know which one Start
                // attached.
                _mediator.NewFrame -= OnNewFrame;
                _mediator.NewPlayDirection -= OnNewPlayDirection;
                _started = false;
            }
        }

        private void OnNewFrame(object sender, NewFrameEventArgs e)
        {
            _format.Transform(e);
        }

        private void OnNewPlayDirection(object sender, NewPlayDirectionEventArgs e)
        {
            _format.Transform(e.Direction);
        }

        private void OnNewPayload(object sender, NewPayLoadEventArgs args)
        {
            _transport.Send(args.Payload);
        }
    }
}
