using Core.Layers.Types;

namespace Core.Controllers.AlsaLia
{
    /// <summary>
    /// Raised with the travel path layer made for a newly opened recording.
    /// </summary>
    public delegate void TravelPathAddedEventHandler(object sender, TravelPath travelPath);
}
