/*
 * Concrete tool-box entry that passes a name, an attribute type and an optional icon straight to
 * the generic base.
 */
using System.Drawing;
using Core.Utils.Types;

namespace Core.Utils.UserControls.EntityEditor
{
    internal class ToolBoxItem : ToolBoxItemBase<AttributeDescription>
    {
        public ToolBoxItem(string name, AttributeType type) : base (name, type){}
        public ToolBoxItem(string name, AttributeType type, Image icon) : base(name, type, icon) { }
    }
}
