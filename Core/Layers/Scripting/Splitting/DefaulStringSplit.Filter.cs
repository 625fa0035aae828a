using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Filters;

namespace Core.Layers.Scripting.Splitting
{
    internal partial class DefaulStringSplit
    {
        /// <summary>
        /// The features whose split attribute holds the given layer name.
        /// </summary>
        public IFeatureFilter Filter(string id)
        {
            return new StringEqualsFeatureFilter(Attribute, id);
        }
    }
}
