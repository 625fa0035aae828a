/*
 * Pairs a camera window with its ClickInfo in one object.
 */
using Core.Models.Interfaces;
using Core.Utils.Types;

namespace Core.Models.Types
{
    public class CameraWindowClickInfo
    {
        public ICameraWindow CameraWindow { get; set; }
        public ClickInfo ClickInfo { get; set; }
    }
}
