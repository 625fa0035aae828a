/*
 * Hosts a SimpleFeatureRenderer in a GL control and initialises it lazily, on the first load or
 * paint, rather than at construction. Loading, resizing and painting make the control's context
 * current before they call the renderer. Mouse input goes straight to the renderer, and moves and
 * wheel turns invalidate the control so OnPaint draws a frame and swaps buffers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Views.OpenGL.LayerRenderers;
using ObneNex.Interfaces;
using OpenTK;

namespace Core.Views.OpenGL
{
    /// <summary>
    /// A GL control that shows selected features on their own, in a local frame around their
    /// centre, drawn by a SimpleFeatureRenderer; the mouse orbits (left), tracks (right) and
    /// dollies (middle, wheel) the camera.
    /// </summary>
    public class SimpleFeatureView : GLControl
    {
        private readonly SimpleFeatureRenderer _renderer = new SimpleFeatureRenderer();
        /// <summary>
        /// Set once Init has run; until then OnResize skips the renderer, and InitRenderer returns
        /// early after that.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Loads the features with the drawing options of their layers and draws them.
        /// </summary>
        public void LoadFeatures(IEnumerable<ISelectedFeature> feats, Dictionary<ILayer, Dictionary<string, object>> drOpt)
        {
            InitRenderer();
            MakeCurrent();
            _renderer.LoadFeatures(feats, drOpt);
            Invalidate();
        }

        private void InitRenderer()
        {
            if (_initialized)
            {
                return;
            }

            MakeCurrent();
            _renderer.Init();
            _initialized = true;
            // Passes the client size right after Init, since resizes that came earlier were
            // skipped.
            ResizeRenderer();
        }

        private void ResizeRenderer()
        {
            _renderer.Width = ClientSize.Width;
            _renderer.Height = ClientSize.Height;
            _renderer.Resize(EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (_initialized)
            {
                MakeCurrent();
                ResizeRenderer();
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // At design time painting is skipped, so the renderer is never initialised there.
            if (DesignMode)
            {
                return;
            }

            InitRenderer();
            MakeCurrent();
            _renderer.OnRenderFrame(new FrameEventArgs());
            SwapBuffers();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Button down and up only pass the state on without a redraw; the following moves
            // repaint.
            _renderer.Mouse_ButtonDown(this, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _renderer.Mouse_ButtonUp(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            _renderer.Mouse_Move(this, e);
            // Every move repaints, with or without a button held.
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            _renderer.Scroll(e);
            Invalidate();
        }
    }
}
