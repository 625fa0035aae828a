/*
 * Event arguments that carry the single colour value of a colour change.
 */
using System;
using System.Drawing;

namespace Core.Utils.UserControls
{
    public class ColorChangeArgs : EventArgs
    {
        public Color color;
        public ColorChangeArgs(Color color)
        {
            this.color = color;
        }
    }
}
