/*
 * Contract for a toolbox entry: an icon, a name, and an AttributeDescription it supplies.
 */
using Core.Utils.Types;
using System.Drawing;

namespace Core.Utils.UserControls.EntityEditor
{
  public interface IToolBoxItem
  {
      ///<summary>Icon image.</summary>
      Image Icon { get; }
      ///<summary>Feature name.</summary>
      string Name { get; }
      AttributeDescription GetAttribute();
  }
}
