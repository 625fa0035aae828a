// Stand-in for the iptb IP address text box control: a plain text box that holds the address as text.
using System.Windows.Forms;

namespace iptb
{
    /// <summary>
    /// Text box for an IP address; Text is the address as typed.
    /// </summary>
    public class IPTextBox : TextBox
    {
        /// <summary>
        /// Tooltip shown over the box.
        /// </summary>
        public string ToolTipText { get; set; }
    }
}
