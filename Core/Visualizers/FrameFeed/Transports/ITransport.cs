/*
 * Transport contract: Settings holds string options that an implementation reads in Init, after
 * which Send delivers payloads.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed.Transports
{
    public interface ITransport
    {
        string Name { get; }
        string Description { get; }
        Dictionary<string, string> Settings { get; set; }
        IFormat OutputFormat { get; set; }
        void Init();
        void Send(IPayload payload);

    }
}
