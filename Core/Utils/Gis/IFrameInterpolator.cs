/*
 * Contract for turning a list of frames into an interpolated list, with two switchable filtering
 * flags.
 */
using System.Collections.Generic;
using Core.Utils.Types;

namespace Core.Utils.Gis
{
    using Frame = Core.Utils.Types.Frame;
    public interface IFrameInterpolator
    {
        List<Frame> Interpolate(List<Frame> frames);
        bool RemoveNotMoving { get; set; }
        bool DetectBackwardsMoving { get; set; }
    }
}
