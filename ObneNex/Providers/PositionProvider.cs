/*
 * Holds the current position and GPS info as settable properties; the constructor sets
 * CurrentPosition to a new Position, so it is non-null until something assigns null.
 */
using Core.Layers.Interfaces;
using Core.Utils.Types;
using ObneNex.Interfaces;
using ObneNex.Properties;

namespace ObneNex.Providers
{
    /// <summary>
    /// class providing access to the current position
    /// </summary>
	internal class PositionProvider : IPositionProvider
	{
		public PositionProvider()
		{
			CurrentPosition = new Core.Utils.Gis.Position();
		}

		#region IPositionProvider Members

	    public IPosition CurrentPosition
	    { 
            get; 
            set;
	    }

	    public SerializebleGPSInfo GPSInfo { get; set; }

	    #endregion
	}
}
