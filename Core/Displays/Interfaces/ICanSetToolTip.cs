/*
 * Contract for any object that accepts a tooltip string to show.
 */
namespace Core.Displays.Interfaces {
    public interface ICanSetToolTip {
        void SetToolTipText(string text);
    }
}
