/*
 * Empty model class with only a parameterless constructor and no state.
 */
namespace Core.Visualizers.OrthoProjection.model
{
    public class FeatureModel
    {
        public FeatureModel()
        {
        }
    }
}
