/*
 * Exporter offers Save, taking a target file name, the frames and per-frame frame/distance pairs.
 */
using System;
using System.Collections.Generic;

namespace Core.Visualizers.MasterMind
{
    public class Exporter
    {
        internal void Save(string fileName, List<Frame> frames, List<Tuple<int, double>> _maxVisibleFramesAndDistances)
        {
        }
    }
}
