// Stand-in for the ScintillaNET editor control: a multi-line text box without styling or lexing.
namespace ScintillaNET
{
    /// <summary>The editor control, here a plain multi-line text box.</summary>
    public class Scintilla : System.Windows.Forms.TextBox
    {
        public Scintilla()
        {
            Multiline = true;
            AcceptsTab = true;
            ScrollBars = System.Windows.Forms.ScrollBars.Both;
            WordWrap = false;
        }
    }
}
