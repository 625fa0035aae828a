/*
 * Carries a requested frames-per-second value as a single integer.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SetFPS
    {
        public int fps;

        public SetFPS(int newFPS)
        {
            fps = newFPS;
        }
    }
}
