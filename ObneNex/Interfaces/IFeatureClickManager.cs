/*
 * Attaches feature click handling to the control that receives user input.
 */
using System.Windows.Forms;

namespace ObneNex.Interfaces
{
	public interface IFeatureClickManager
	{
		void SetInteractionControl(Control control);
	}
}
