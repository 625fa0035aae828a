namespace Core.Utils.Interfaces
{
    /// <summary>
    /// Converts between metric values and values in the display units of the program.
    /// </summary>
    public interface IUnitDisplay
    {
        /// <summary>
        /// Transform a number in s.i units to whatever units of display you have selected.
        /// </summary>
        /// <param name="metric">A number in s.i. units.</param>
        /// <returns>A number transformed to the user's selected display units.</returns>
        double Transform(double metric);
        /// <summary>
        /// Transform a number in non-s.i. units to s.i. units.
        /// </summary>
        /// <param name="value">A number in non-s.i. units.</param>
        /// <returns>A number transformed to s.i. units.</returns>
        double ToMetric(double value);
        /// <summary>
        /// Transform a number from s.i. units to a display value.
        /// </summary>
        /// <param name="metric">A number in s.i. units.</param>
        /// <returns>A number transformed from s.i. units to a display value.</returns>
        string Value(double metric);
        /// <summary>
        /// Transforms a number in s.i. units to a display value with its unit symbol.
        /// </summary>
        /// <param name="metric">A number in s.i. units.</param>
        /// <returns>Returns a string with a value in display units followed by the unit symbol.</returns>
        string ValueWithSymbol(double metric);

        /// <summary>
        /// Transforms a number in s.i. units to a display value with its unit symbol.
        /// </summary>
        /// <param name="metric">A number in s.i. units.</param>
        /// <param name="infix">Text placed between the value and the unit symbol.</param>
        /// <returns>Returns a string with a value in display units followed by the unit symbol.</returns>
        string ValueWithSymbol(double metric, string infix);
        /// <summary>
        /// Unit symbol.
        /// </summary>
        string SISymbol { get; }

    }
}
