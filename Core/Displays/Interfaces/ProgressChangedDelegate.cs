/*
 * Declares a progress callback signature with an action name, a total count and a current count as
 * doubles.
 */
namespace Core.Displays.Interfaces {
    public delegate void ProgressChangedDelegate(string action, double totalcount, double currentcount);
}
