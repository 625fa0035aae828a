using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using System;
using System.Collections.Generic;

namespace Core.Layers.Scripting.Splitting
{
    /// <summary>
    /// Rule that splits a layer into several by the values of one attribute column.
    /// </summary>
    public interface ISplitType
    {
        /// <summary>
        /// Gets the supported types.
        /// </summary>
        /// <value>The supports.</value>
        System.Type Supports { get; }

        /// <summary>
        /// Newses the layers names.
        /// </summary>
        /// <returns>The layers names.</returns>
        /// <param name="layer">Layer.</param>
        /// <param name="attribute">Attribute.</param>
        Dictionary<string, int> NewLayersNames(ILayer layer, string attribute);

        /// <summary>
        /// Filter the specified id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        IFeatureFilter Filter(string id);

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Initialize the instanced rule to the specified layer by using specific column.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="attribute">Attribute.</param>
        void Initial(ILayer layer, string attribute);
    }
}
