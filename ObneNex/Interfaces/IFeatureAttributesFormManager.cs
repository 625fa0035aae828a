/*
 * Opens the attribute form for one or more layer features, and can reopen an annotation popup for
 * a named group.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObneNex.Interfaces
{
	public interface IFeatureAttributesFormManager
	{
		event EventHandler RenderDisplayRequested;
		void ShowForm(List<ILayerFeature> features, bool multipleSelection);
		void TryReOpenAnnotationPopup(string group);
	}
}
