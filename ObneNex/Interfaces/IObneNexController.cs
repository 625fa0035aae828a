/*
 * Extends IAlsaLia with the main form, docked panels keyed by visualizer type, and toggle events
 * for the color map and immersive view windows.
 */
using System;
using ObneNex.Interfaces;
using WeifenLuo.WinFormsUI.Docking;

namespace ObneNex.Interfaces
{
	public interface IObneNexController:IAlsaLia
	{
		System.Windows.Forms.Form MainForm { get; }

		event EventHandler<WindowToggledEventArgs> ColorMapWindowToggled;
		event EventHandler<WindowToggledEventArgs> ImmersiveViewWindowToggled;

		void AddDockContent(Type visualizerType, DockContent dockContent);
	}
}
