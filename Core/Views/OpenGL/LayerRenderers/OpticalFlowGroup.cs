/*
 * Holds optical-flow trackers keyed 0 to size-1, each created with a back-reference to this group,
 * and disposes all of them together when the group is disposed.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using NetTopologySuite.Features;

namespace Core.Views.OpenGL.LayerRenderers
{
    class OpticalFlowGroup : Dictionary<int, OpticalFlowTracker>, IDisposable
    {
        private Feature _feature;
        private int _FrameNr;

        public OpticalFlowGroup(int size, Vector4d viewport)
        {
            // A size of zero or less leaves the group empty.
            if (size > 0)
            {
                for (int i = 0; i < size; i++)
                {
                    this.Add(i, new OpticalFlowTracker(this));
                }
            }
        }

        public Vector4d RenderViewport { get; private set; }
        public float Err { get; set; }


        public void Dispose()
        {
            foreach (OpticalFlowTracker item in this.Values)
            {
                item.Dispose();
            }
        }
    }
}
