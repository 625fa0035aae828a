/*
 * Creates visualizers through the Ninject kernel, hosts each one in a docking panel, and tracks
 * the loaded ones in Visualizers. ShowHideVisualizer is the entry point. To show, it gets an
 * instance from GetOrCreateVisualizer, then either reuses the panel of a loaded visualizer of the
 * same runtime type or wraps the new control in a DockContent and calls LoadVisualizer.
 * LoadVisualizer runs Init and adds the visualizer to the list only if Init succeeds. To hide, it
 * hides the layer manager's panel but closes and removes any other visualizer. VisualizerLoaded
 * fires only when a layer manager is first created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Visualizers.Interfaces;
using WeifenLuo.WinFormsUI.Docking;
using Ninject;

namespace ObneNex
{
    internal class VisualizersManager : IVisualizersManager
    {
        private IKernel _kernel;
        private IMediator _mediator;

        public event EventHandler<VisualizerLoadedEventArgs> VisualizerLoaded;
        public event EventHandler<VisualizerToggledEventArgs> VisualizerToggled;
        /// <summary>
        /// Holds the visualizers whose Init succeeded and that have not been closed; only
        /// LoadVisualizer adds to it and only CloseVisualizer removes from it.
        /// </summary>
        public List<IVisualizer> Visualizers { get; private set; }
        
        public VisualizersManager(IKernel kernel, IMediator mediator)
        {
            Visualizers = new List<IVisualizer>();
            _kernel = kernel;
            _mediator = mediator;
        }

        /// <summary>
        /// Unlike Create(Type), this lets resolution errors propagate to the caller.
        /// </summary>
        public T Create<T>() where T : IVisualizer
        {
            return _kernel.Get<T>();
        }    

        /// <summary>
        /// On any resolution or cast failure it writes the type and the exception to the console
        /// and returns null, so callers must check for null.
        /// </summary>
        public IVisualizer Create(Type visualizerType)
        {
            try
            {
                return (IVisualizer)_kernel.Get(visualizerType);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not load visualizer: {0}", visualizerType.FullName);
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// The layer manager is kept as a single instance: one already in Visualizers is reused, or
        /// else a new one is created and VisualizerLoaded is raised. Every other type is resolved
        /// again on each call.
        /// </summary>
        private IVisualizer GetOrCreateVisualizer(Type visualizerType, string module)
        {
            IVisualizer visualizer = null;
            try
            {
                if (visualizerType == typeof (Core.Visualizers.LayerManager.LayerManagerControl))
                {
                    visualizer = Visualizers.OfType<Core.Visualizers.LayerManager.LayerManagerControl>().FirstOrDefault();
                    if (visualizer == null)
                    {
                        visualizer = Create(visualizerType);
                        if (VisualizerLoaded != null)
                            VisualizerLoaded(this, new VisualizerLoadedEventArgs(visualizer));
                    }
                }
                else
                {
                    visualizer = Create(visualizerType); //Now we can show multiple plugins
                }
            }
            catch (TargetInvocationException ex)
            {
               string x =  "Could not create visualizer:" + visualizerType.FullName + " error:" + ex.Message;
               MessageBox.Show(x, "Error loading creating visualizer",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
               return null;
            }
            catch (InvalidCastException)
            {
                string x = "Old visualizers cannot be started, visualizer:" + visualizerType.FullName + " does not implement: IVisualizer";
                MessageBox.Show(x, "Error loading legacy visualizer",
                     MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;

            }

            return visualizer;
        }

        public bool ShowHideVisualizer(Type visualizerType, string module, bool show)
        {
            if (show)
            {
                IVisualizer visualizer = null;

                try
                {
                    // Any exception here is shown to the user and reported as false rather than
                    // rethrown.
                    visualizer = GetOrCreateVisualizer(visualizerType, module);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return (false);
                }
                
                if (visualizer == null)
                    return false;

                // This cast assumes every visualizer is a WinForms Control and is not guarded by a
                // catch.
                var control = (Control)visualizer;
                // Matching is by runtime type, so a second request for a loaded type reuses its
                // panel rather than opening another; a fresh instance made for it is disposed.
                var exists = Visualizers.Any(
                        v => v.GetType() == visualizer.GetType());

                if (exists)
                {
                    // A new instance that is not in the list is discarded, and the call still
                    // reports success.
                    if (!Visualizers.Contains(visualizer))
                    {
                        control.Dispose();
                        return true;
                    }

                    // A listed visualizer with no parent panel has nothing to show, so the call
                    // returns success with no event.
                    if (control.Parent == null)
                        return true;
                  
                    // The parent is expected to be the DockContent built in the branch below when
                    // the visualizer was first loaded.
                    var visualizerDockContent = (DockContent)control.Parent;
                    visualizerDockContent.Show();

                    if (VisualizerToggled != null)
                        VisualizerToggled(this, new VisualizerToggledEventArgs(visualizer, visualizerDockContent, true));
                }
                else
                {

                    control.Dock = DockStyle.Fill;

                    var visualizerDockContent = new DockContent();
                    visualizerDockContent.CloseButtonVisible = false;
                    visualizerDockContent.Text = visualizer.VisualizerName;
                    // The panel is only built here, not shown; it goes to VisualizerToggled
                    // listeners.
                    visualizerDockContent.Controls.Add(control);

                    // now load the visualizer
                    LoadVisualizer(visualizer);

                    if (VisualizerToggled != null)
                        VisualizerToggled(this, new VisualizerToggledEventArgs(visualizer, visualizerDockContent, true));

                }

                return true;
            }

            // Hiding matches on the exact runtime type and acts on the first match only; it
            // returns true even when nothing of that type is loaded.
            foreach (IVisualizer v in Visualizers)
            {
                if (v.GetType() == visualizerType)
                {
                    //Hide, close, or whatever
                    var visualizerDockContent = ((DockContent)((Control)v).Parent);
                    // The layer manager's panel is only hidden, so its instance stays listed and
                    // is reused on the next show. Other visualizers are closed and removed.
                    if (v is Core.Visualizers.LayerManager.LayerManagerControl)
                    {
                        visualizerDockContent.Hide();
                    }
                    else
                    {
                        visualizerDockContent.Close();
                        CloseVisualizer(v);
                    }

                    if (VisualizerToggled != null)
                        VisualizerToggled(this, new VisualizerToggledEventArgs(v, visualizerDockContent, false));
                    // This break is what keeps the loop from failing after CloseVisualizer has
                    // removed an item from the list being enumerated.
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the visualizer from tracking before calling its Close; the hosting panel is not
        /// touched here.
        /// </summary>
        public void CloseVisualizer(IVisualizer visualizer)
        {
            Visualizers.Remove(visualizer);
            visualizer.Close();
        }

        public void RefreshVisualizers()
        {
            // Runs Init again on each loaded visualizer in list order; an exception from any of
            // them stops the loop and propagates.
            foreach (IVisualizer visualizer in Visualizers)
            {
                visualizer.Init();
            }
        }

        public void LoadVisualizer(IVisualizer visualizer)
        {
            try
            {
                visualizer.Init();
                // Adding after Init means a visualizer whose Init throws is never tracked; the
                // failure is reported in a message box, not thrown.
                Visualizers.Add(visualizer);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading visualizer:" + ex.Message, "Error loading visualizer:" + ex.Message,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }


        }
    }
}
