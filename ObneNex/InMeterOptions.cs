namespace ObneNex
{
    using System.Windows.Forms;
    using ObneNex.Interfaces;

    /// <summary>
    /// The in meter options.
    /// </summary>
    public class InMeterOptions : IInMeterOptions
    {
        /// <summary>
        /// Gets or sets the grid size.
        /// </summary>
        public double GridSize { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="InMeterOptions"/> class.
        /// </summary>
        public InMeterOptions()
        {
            // Default grid size of half a unit.
            GridSize = 0.5;
        }
    }
}
