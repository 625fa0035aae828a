/*
 * Keeps one process-wide designer that owns at most one GPSPathCreator window at a time. Open
 * builds the window when none exists or the old one is disposed, then brings it forward or shows
 * it. Close closes, disposes and forgets the window. Both methods and the lazy creation of the
 * instance share the same syncRoot lock.
 */
using Core.Layers.Interfaces;
using System;
using System.Windows.Forms;

namespace Core.Views.OpenGL
{
    /// <summary>
    /// Singleton Pattern
    /// </summary>
    public sealed class GPSPathDesigner
    {
        /// <summary>
        /// volatile makes the double-checked null test in Instance see a fully built object, so the
        /// lock is taken only while the instance is still null.
        /// </summary>
        private static volatile GPSPathDesigner _instance;

        private static object syncRoot = new Object();

        private GPSPathCreator _form = null;

        private GPSPathDesigner() {}

        public static GPSPathDesigner Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                            _instance = new GPSPathDesigner();
                    }
                }
                return _instance;
            }
        }

        public void Open(IMediator mediator, IWin32Window owner)
        {
            lock (syncRoot)
            {
                // A modeless form closed by the user is disposed by WinForms, so a disposed form
                // is rebuilt instead of reused.
                if (_form == null || _form.IsDisposed)
                {
                    _form = new GPSPathCreator(mediator);
                }
                if (_form.Visible)
                    _form.Activate();
                else
                    _form.Show(owner);
            }
        }

        public void Close()
        {
            lock (syncRoot)
            {
                if (_form != null)
                {
                    _form.Close();
                    _form.Dispose();
                    _form = null;
                }
            }
        }
    }
}
