/*
 * Turns a capture call into an event: CaptureScreen raises ScreenCaptureRequested with fresh args
 * and returns the bitmap a handler stored in Capture, or null if no handler sets one.
 */
using System;
using System.Drawing;
using ObneNex.Interfaces;
using ObneNex.Properties;

namespace ObneNex.Providers
{
    public class ScreenCaptureProvider : IScreenCaptureProvider
    {
        internal event EventHandler<ScreenCaptureRequestedEventArgs> ScreenCaptureRequested;

        public Bitmap CaptureScreen()
        {
            ScreenCaptureRequestedEventArgs ea = new ScreenCaptureRequestedEventArgs();
            if (ScreenCaptureRequested != null)
            {
                ScreenCaptureRequested(this, ea);
            }
            return ea.Capture;
        }
    }
}
