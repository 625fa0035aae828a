using Core.Layers.Interfaces;
using Core.Utils.Types;

namespace ObneNex.Interfaces
{
	public interface IPositionProvider
	{
		/// <summary>
		/// The currently desired display position by the entire UI
		/// Normally this position corresponds to the eye position.
		/// A tool might want to change this position.
		/// </summary>
		IPosition CurrentPosition { get; set; }

        ///<summary>
        ///The current GPS information associated with the current position
        ///</summary>
        SerializebleGPSInfo GPSInfo{get;set;}
	}
}
