/*
 * Handler signature that receives the sender and a ListHeaderStateChangedEventArgs payload.
 */
namespace TestPanelFlyout
{
  public delegate void ListHeaderStateChangedEventHandler(object sender, ListHeaderStateChangedEventArgs e);
}
