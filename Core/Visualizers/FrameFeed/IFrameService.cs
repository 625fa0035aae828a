/*
 * Disposable frame service contract: reports name, description, default and current connection
 * info, status and output format; Register and UnRegister attach it to or detach it from a
 * mediator, and Start starts it.
 */
using Core.Layers.Interfaces;
using Core.Visualizers.FrameFeed.Services;
using Core.Visualizers.FrameFeed.Transports;
using System;
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed
{
    public interface IFrameService : IDisposable
    {
        string Name { get; }
        string Description { get; }
        ConnectionInfo DefaultConnectionInfo { get; }
        ConnectionInfo CurrentConnectionInfo { get; }
        FrameServiceStatus Status { get; }
        IFormat OutputFormat { get; set; }

        void Register(IMediator mediator);
        void UnRegister(IMediator mediator);
        void Start();
    }
}
