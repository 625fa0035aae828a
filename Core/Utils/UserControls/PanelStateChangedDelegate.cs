/*
 * Handler signature that receives the sender and a new PanelState value.
 */
namespace Core.Utils.UserControls
{
  public delegate void PanelStateChangedDelegate(object sender, PanelState newPanelState);
}
