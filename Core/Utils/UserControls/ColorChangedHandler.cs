/*
 * Delegate signature for handlers that receive a ColorChangeArgs payload.
 */
namespace Core.Utils.UserControls
{
  public delegate void ColorChangedHandler(object sender, ColorChangeArgs e);
}
