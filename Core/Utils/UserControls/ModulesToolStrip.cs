/*
 * Hosts a strip of module buttons and turns each button toggle into a public event, while keeping
 * the buttons' check states in step with the rest of the program. The full constructor stores the
 * visualizers manager and subscribes to toggle notifications from it and from the controller, so
 * visualizers or windows switched elsewhere re-check the matching button; it then enables buttons
 * from the license. Clicks flow the other way: a handler reads the button's new checked state,
 * raises the matching event with it, and unchecks the button if a subscriber sets Cancel. Each
 * event has its own delegate field, changed only through a compare-and-swap loop in its accessors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Displays.Interfaces;
using Core.Visualizers.Interfaces;
using ObneNex.Interfaces;
using Telviren.Licensing;

namespace Core.Utils.UserControls
{
    public partial class ModulesToolStrip : UserControl 
    {
        /// <summary>
        /// Set only by the full constructor, after its null check. It stays null when the
        /// parameterless constructor is used.
        /// </summary>
        public IVisualizersManager VisualizersManager { get; private set; }
        /// <summary>
        /// Returns the designer-built strip itself, so items added, removed or reordered through it
        /// change this control's own buttons.
        /// </summary>
        public ToolStrip ToolStrip { get { return toolStrip1; } }

        #region Events

        #region Event Handler Fields

        /// <summary>
        /// Backing delegate for EditLayerActiveChanged. Null means no subscribers, and the click
        /// handler tests it for null before raising. Every event below has its own field like this,
        /// written only by that event's add and remove accessors.
        /// </summary>
        private EventHandler<ModuleActiveChangedEventArgs> m_EditLayerActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_CompassActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_AxisActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_LayerManagerActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_MultiClickActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_ColorMapActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_ImmersiveSceneActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_AnnotationActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_LayerScriptsChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_SurfaceActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_OrthoProjectionActiveChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_SensoryDataViewerActiveChanged;
        /// <summary>
        /// Raised only by the 3D features button, which is not a toggle, so its arguments always
        /// carry true.
        /// </summary>
        private EventHandler<ModuleActiveChangedEventArgs> m_RenderFeatures3DChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_TravelPathDesignerChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_GridPositioningChanged;
        private EventHandler<ModuleActiveChangedEventArgs> m_VariableHeightChanged;
        #endregion

        #region Event Declarations

        /// <summary>
        /// Raised after a click on the Layer Edit button, carrying that button's new checked state.
        /// If a subscriber sets Cancel, the button ends up unchecked.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> EditLayerActiveChanged
        {
            // Lock-free add. It takes a snapshot of the current list, builds a combined list, and
            // publishes it only if the field still holds the snapshot. If another thread stored a
            // new list in the meantime, CompareExchange returns that list and the loop retries
            // from it, so no concurrent subscription is lost.
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_EditLayerActiveChanged;
                    // Delegate.Combine with a null snapshot returns value itself, so the first
                    // subscriber becomes the whole list.
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_EditLayerActiveChanged, handler, oldHandler) != oldHandler);
            }
            // Same retry loop, using Delegate.Remove, which drops the last matching occurrence of
            // value. Removing a handler that was never added leaves the list unchanged, and
            // removing the only handler sets the field back to null.
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_EditLayerActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_EditLayerActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap accessors, against m_CompassActiveChanged. The Compass button is
        /// enabled for any license, so this event can fire even when no license was given.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> CompassActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_CompassActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_CompassActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_CompassActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_CompassActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Like Compass, the Axis button is enabled whatever the license is, null included.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> AxisActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_AxisActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_AxisActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_AxisActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_AxisActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// The Layer Manager button is also checked or unchecked, without a click, when the
        /// visualizers manager reports the layer manager visualizer toggled. That path only sets
        /// Checked and does not raise this event.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> LayerManagerActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_LayerManagerActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_LayerManagerActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_LayerManagerActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_LayerManagerActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Its button is gated on the same annotations module as the Annotation button, so the two
        /// are enabled together.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> MultiClickActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_MultiClickActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_MultiClickActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_MultiClickActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_MultiClickActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Tied to the IR coloring button. The controller's color map window notifications also
        /// check and uncheck that button without raising this event.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> ColorMapActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_ColorMapActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_ColorMapActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_ColorMapActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_ColorMapActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Tied to the immersive button, which the controller's immersive window notifications also
        /// set without raising this event.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> ImmersiveSceneActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_ImmersiveSceneActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_ImmersiveSceneActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_ImmersiveSceneActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_ImmersiveSceneActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// The Annotation button's license result also decides whether the Layer Edit button is
        /// enabled.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> AnnotationActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_AnnotationActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_AnnotationActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_AnnotationActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_AnnotationActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// EnableButtonsForLicense never sets the Enabled state of the layer scripts button, so it
        /// keeps its default.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> LayerScriptsChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_LayerScriptsChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_LayerScriptsChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_LayerScriptsChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_LayerScriptsChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Raised from CheckedChanged, not from Click. It therefore fires on any real change of the
        /// surface button's Checked value, including sets made by the visualizer handler and by the
        /// Cancel path itself.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> SurfaceActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_SurfaceActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_SurfaceActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_SurfaceActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_SurfaceActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Raised from CheckedChanged like SurfaceActiveChanged, so changes to the ortho projection
        /// button made from code also raise it.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> OrthoProjectionActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_OrthoProjectionActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_OrthoProjectionActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_OrthoProjectionActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_OrthoProjectionActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Its button is also synced from sensor data visualizer toggles, and it has no license
        /// check.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> SensoryDataViewerActiveChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_SensoryDataViewerActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_SensoryDataViewerActiveChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_SensoryDataViewerActiveChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_SensoryDataViewerActiveChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// The arguments always carry true, and Cancel is never read, because the 3D features
        /// button has no checked state to undo.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> RenderFeatures3DChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_RenderFeatures3DChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_RenderFeatures3DChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_RenderFeatures3DChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_RenderFeatures3DChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Its button is gated on the travel path designer module.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> TravelPathDesignerChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_TravelPathDesignerChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_TravelPathDesignerChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_TravelPathDesignerChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_TravelPathDesignerChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// The grid positioning button is enabled for every license, so subscribers can receive
        /// this whenever the strip is shown.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> GridPositioningChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_GridPositioningChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_GridPositioningChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_GridPositioningChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_GridPositioningChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// EnableButtonsForLicense never sets the Enabled state of the variable height button, so
        /// it keeps its default.
        /// </summary>
        public event EventHandler<ModuleActiveChangedEventArgs> VariableHeightChanged
        {
            add
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_VariableHeightChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_VariableHeightChanged, handler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler<ModuleActiveChangedEventArgs> handler;
                EventHandler<ModuleActiveChangedEventArgs> oldHandler;
                do
                {
                    oldHandler = m_VariableHeightChanged;
                    handler = (EventHandler<ModuleActiveChangedEventArgs>)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref m_VariableHeightChanged, handler, oldHandler) != oldHandler);
            }
        }

        #endregion Event Declarations

        #endregion Events

        #region Constructors

        /// <summary>
        /// Builds the buttons only. No license is applied and no notifications are wired, so every
        /// button keeps its designer state and VisualizersManager stays null.
        /// </summary>
        public ModulesToolStrip()
        {
			InitializeComponent();
        }

		/// <summary>
		/// Chains to the parameterless constructor first, so the buttons exist before the
		/// subscriptions and license code below touch them.
		/// </summary>
		public ModulesToolStrip(IVisualizersManager visualizersManager,IPlayerControl playerControl, IObneNexController controller, License license)
			: this()
		{
		    // The manager is checked before anything is subscribed, so a null argument throws with
		    // no handler attached anywhere.
		    if (visualizersManager == null)
		    {
                throw new ArgumentNullException("visualizersManager");
		    }
			VisualizersManager = visualizersManager;
            // From here the manager holds a reference to this control through the handler, for as
            // long as the handler stays subscribed.
            visualizersManager.VisualizerToggled += visualizersManager_VisualizerToggled;
            playerControl.ToolStripToggled += playerControl_ToolStripToggled;
            // These two notifications keep the IR coloring and immersive buttons matched to their
            // windows when those windows open or close by other means.
            controller.ColorMapWindowToggled += controller_ColorMapWindowToggled;
            controller.ImmersiveViewWindowToggled += controller_ImmersiveViewWindowToggled;

			// Applied after wiring. A null license is accepted and leaves every license-gated
			// button disabled.
			EnableButtonsForLicense(license);
		}

		/// <summary>
		/// A button is enabled only when the license is non-null and reports the module, so a null
		/// license or a missing module gives false. Example: a license holding only the annotations
		/// module enables Annotation, Layer Edit and Multi Measurement, and disables Layer Manager,
		/// IR coloring, Immersive, Surface, Ortho projection and Travel Path.
		/// </summary>
		private void EnableButtonsForLicense(License license)
		{
			toolStripButtonAnnotation.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.Annotations"));
			toolStripButtonLayerManager.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.LayerManager"));
			// Layer Edit copies Annotation's result instead of checking a module of its own, so
			// this line must stay after the Annotation line.
			toolStripButtonLayerEdit.Enabled = toolStripButtonAnnotation.Enabled;

			// Uses the annotations module, not a measurement module of its own.
			toolStripButtonMultiMeasurement.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.Annotations"));

            toolStripButtonIRColoring.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.IRColorImaging"));

            toolStripButtonImmersive.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.ImmersiveViewBuilder"));

            // Surface and ortho projection check the same core module, so they are enabled or
            // disabled together.
            surfaceModuleButton.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.Core"));
            orthoProjectionModuleButton.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.Core"));

			toolStripButtonTravelPathDesign.Enabled = (license != null && license.HasModule("Telviren.MoviePlayer.TravelPathDesigner"));

            // These four ignore the license entirely and are enabled even when it is null.
            toolStripButtonCompass.Enabled = true;
            toolStripButtonAxis.Enabled = true;
            toolStripButtonViewFeatures3D.Enabled = true;
            toolStripButtonGridPositioning.Enabled = true;
		}

        /// <summary>
        /// Copies the immersive window's open state onto the button. Setting Checked does not raise
        /// Click, so ImmersiveSceneActiveChanged is not sent back.
        /// </summary>
        void controller_ImmersiveViewWindowToggled(object sender, WindowToggledEventArgs e)
		{
			toolStripButtonImmersive.Checked = e.Toggled;
		}

		/// <summary>
		/// Copies the color map window's open state onto the IR coloring button, without raising
		/// ColorMapActiveChanged.
		/// </summary>
		void controller_ColorMapWindowToggled(object sender, WindowToggledEventArgs e)
		{
			toolStripButtonIRColoring.Checked = e.Toggled;
		}

        void playerControl_ToolStripToggled(object sender, ToolStripToggledEventArgs e)
        {
        }

        /// <summary>
        /// The visualizer name is lowercased before matching, so "Layer Manager" and "LAYER
        /// MANAGER" both hit "layer manager". A name with no case here changes no button.
        /// </summary>
        void visualizersManager_VisualizerToggled(object sender, VisualizerToggledEventArgs e)
        {
            switch (e.Visualizer.VisualizerName.ToLowerInvariant())
            {
                case "layer manager":
                    toolStripButtonLayerManager.Checked = e.Toggled;
                    break;
                case "annotations":
                    toolStripButtonAnnotation.Checked = e.Toggled;
                    break;
                case "ir tracker":
                    break;
                case "height profiler":
                    break;
                case "multi click measurement":
                    toolStripButtonMultiMeasurement.Checked = e.Toggled;
                    break;
                case "surface measurement" :
                    // Surface and ortho projection listen on CheckedChanged, so if this set
                    // actually changes the value, it raises SurfaceActiveChanged or
                    // OrthoProjectionActiveChanged. The Click-based buttons in the other cases
                    // update silently.
                    surfaceModuleButton.Checked = e.Toggled;
                    break;
                case "ortho projection":
                    orthoProjectionModuleButton.Checked = e.Toggled;
                    break;
                case "sensor data":
                    toolStripButtonSensorData.Checked = e.Toggled;
                    break;
            }
        }

		#region ToolStrip Events

        /// <summary>
        /// With CheckOnClick, Checked is flipped before Click runs, so the value read here is the
        /// new state: clicking an unchecked button sends true. With no subscribers nothing is
        /// raised and the button just stays toggled.
        /// </summary>
        private void toolStripButtonLayerEdit_Click(object sender, EventArgs e)
        {
            if (m_EditLayerActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonLayerEdit.Checked);
                // Every subscriber runs in turn on the same args object, so a later subscriber
                // sees Cancel as an earlier one left it and can change it again.
                m_EditLayerActiveChanged(this, newEventArgs);
                // Cancel can only force the button off. Cancelling an uncheck leaves it unchecked,
                // and the prior state is not restored.
                if (newEventArgs.Cancel)
                    toolStripButtonLayerEdit.Checked = false;
            }
        }

        /// <summary>
        /// Same raise-then-maybe-uncheck pattern as Layer Edit, for the compass button and its
        /// event.
        /// </summary>
        private void toolStripButtonCompass_Click(object sender, EventArgs e)
        {
            if (m_CompassActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonCompass.Checked);
                m_CompassActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonCompass.Checked = false;
            }           
        }

        private void toolStripButtonAxis_Click(object sender, EventArgs e)
        {
            if (m_AxisActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonAxis.Checked);
                m_AxisActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonAxis.Checked = false;
            }           
        }

        /// <summary>
        /// Clicks reach subscribers here. Checks that come from the visualizers manager do not pass
        /// through this handler.
        /// </summary>
        private void toolStripButtonLayerManager_Click(object sender, EventArgs e)
        {
            if (m_LayerManagerActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonLayerManager.Checked);
                m_LayerManagerActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonLayerManager.Checked = false;
            }
        }

        private void toolStripButtonMultiMeasurement_Click(object sender, EventArgs e)
        {
            if (m_MultiClickActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonMultiMeasurement.Checked);
                m_MultiClickActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonMultiMeasurement.Checked = false;
            }
        }

        /// <summary>
        /// Clicking raises ColorMapActiveChanged with the new state, while the controller's window
        /// notification may later set Checked again from the window's actual state.
        /// </summary>
        private void toolStripButtonIRColoring_Click(object sender, EventArgs e)
        {
            if (m_ColorMapActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonIRColoring.Checked);
                m_ColorMapActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonIRColoring.Checked = false;
            }
        }

        private void toolStripButtonTravelPathDesign_Click(object sender, EventArgs e)
        {
            if (m_TravelPathDesignerChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonTravelPathDesign.Checked);
                m_TravelPathDesignerChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonTravelPathDesign.Checked = false;
            }
        }

        private void toolStripButtonImmersive_Click(object sender, EventArgs e)
        {
            if (m_ImmersiveSceneActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonImmersive.Checked);
                m_ImmersiveSceneActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonImmersive.Checked = false;
            }
        }

        private void toolStripButtonAnnotation_Click(object sender, EventArgs e)
        {
            if (m_AnnotationActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonAnnotation.Checked);
                m_AnnotationActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonAnnotation.Checked = false;
            }
        }

        private void toolStripButtonLayerScripts_Click(object sender, EventArgs e)
        {
            if (m_LayerScriptsChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonLayerScripts.Checked);
                m_LayerScriptsChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonLayerScripts.Checked = false;
            }
        }

        private void surfaceModuleButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_SurfaceActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(surfaceModuleButton.Checked);
                m_SurfaceActiveChanged(this, newEventArgs);
                // Setting Checked false here raises CheckedChanged again. Trace: the user checks
                // the button, the event goes out with true, a subscriber sets Cancel, this line
                // unchecks it, and the handler re-enters and raises SurfaceActiveChanged a second
                // time with false.
                if (newEventArgs.Cancel)
                    surfaceModuleButton.Checked = false;
            }
        }

        private void orthoProjectionModuleButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_OrthoProjectionActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(orthoProjectionModuleButton.Checked);
                m_OrthoProjectionActiveChanged(this, newEventArgs);
                // Same re-entry as the surface button: cancelling raises
                // OrthoProjectionActiveChanged once more, with false.
                if (newEventArgs.Cancel)
                    orthoProjectionModuleButton.Checked = false;
            }
        }

        private void toolStripButtonSensorData_Click(object sender, EventArgs e)
        {
            if (m_SensoryDataViewerActiveChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonSensorData.Checked);
                m_SensoryDataViewerActiveChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonSensorData.Checked = false;
            }
        }

		/// <summary>
		/// The button has no CheckOnClick, so there is no state to send or undo. The args are
		/// always built with true, and Cancel is not checked.
		/// </summary>
		private void toolStripButtonViewFeatures3D_Click(object sender, EventArgs e)
		{
			if (m_RenderFeatures3DChanged != null)
			{
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(true);
                m_RenderFeatures3DChanged(this, newEventArgs);               
			}
		}

        /// <summary>
        /// Follows the same pattern as the other toggle buttons: the new checked state goes out,
        /// and Cancel unchecks the button.
        /// </summary>
        private void toolStripButtonGridPositioning_Click(object sender, EventArgs e)
        {
            if (m_GridPositioningChanged != null)
            {
                ModuleActiveChangedEventArgs newEventArgs = new ModuleActiveChangedEventArgs(toolStripButtonGridPositioning.Checked);
                m_GridPositioningChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    toolStripButtonGridPositioning.Checked = false;
            }
        }

        private void variableHeightToolstripButton_Click(object sender, EventArgs e)
        {
            if (m_VariableHeightChanged != null)
            {
                // Built from the button's state after the flip, the same as the other toggle
                // handlers.
                var newEventArgs = new ModuleActiveChangedEventArgs(variableHeightToolstripButton.Checked);
                m_VariableHeightChanged(this, newEventArgs);
                if (newEventArgs.Cancel)
                    variableHeightToolstripButton.Checked = false;
            }
        }

		#endregion

        #endregion Constructors
    }
}
