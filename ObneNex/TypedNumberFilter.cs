using System.Reflection;
using System.Windows.Forms;

namespace ObneNex
{
    /// <summary>
    /// Makes a number typed into a number box count under Mono. Mono's UpDownBase leaves its
    /// ChangingText flag raised when a box shows its value as the text it already has (a new
    /// box's "0", for one), so the next change the user types is taken for the box's own: Value
    /// keeps the old number while the box shows the typed one. .NET lowers the flag after each
    /// text it sets; this filter lowers it before a key reaches a NumericUpDown, so what the key
    /// types is the user's edit, which Value takes in when it is read.
    /// </summary>
    internal sealed class TypedNumberFilter : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100;

        private static readonly PropertyInfo ChangingText = typeof(UpDownBase).GetProperty("ChangingText", BindingFlags.NonPublic | BindingFlags.Instance);

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN)
            {
                Control target = Control.FromHandle(m.HWnd);
                var box = target as NumericUpDown ?? target?.Parent as NumericUpDown;
                if (box != null)
                    ChangingText.SetValue(box, false, null);
            }
            return false;
        }
    }
}
