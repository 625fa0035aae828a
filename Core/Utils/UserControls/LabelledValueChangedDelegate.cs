using System;

namespace Core.Utils.UserControls
{
  /// <summary>
  /// Delegate to handle changes in LabelledValue control.
  /// </summary>
  /// <param name="sender">Control making the call.</param>
  public delegate void LabelledValueChangedDelegate(object sender, string label);
}
