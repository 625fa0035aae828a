/*
 * Lets another type receive save and cancel calls for an edit feature.
 */
namespace Core.Layers.Interfaces
{
    public interface IEditFeatureHandler
    {
        void SaveEditFeature(IEditFeature editFeature);

        void CancelEditFeature(IEditFeature editFeature);
    }
}
