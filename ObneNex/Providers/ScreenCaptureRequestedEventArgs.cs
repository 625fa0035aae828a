/*
 * Carries the bitmap a screen-capture handler stores for the requester.
 */
using System;
using System.Drawing;

namespace ObneNex.Providers
{
    internal class ScreenCaptureRequestedEventArgs : EventArgs
    {
        public Bitmap Capture { get; set; }
    }
}
