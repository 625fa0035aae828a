using System;
using System.Collections.Generic;
using Core.Utils.Types;

namespace ObneNex.Interfaces
{
	/// <summary>
	/// Stores entity descriptions for a recording; Get returns null when the id is unknown.
	/// </summary>
	public interface ILayerEntitiesManager : IDisposable
	{
        /// <param name="id">The id to search for</param>
        /// <returns>the element with the given id or null when no element exist with that id</returns>
        EntityDescription Get(string id);

        /// <summary>
        /// Adds an element <paramref name="entityDescription"/> to the collection
        /// </summary>
        void Add(EntityDescription entityDescription);
        /// <summary>
        /// Put exists beside Add; how the two differ is up to the implementation.
        /// </summary>
        void Put(EntityDescription entityDescription);

	    /// <summary>
	    /// Loads the entities stored with the recording at the given path.
	    /// </summary>
	    void LoadLayerEntities(string currentRecordingPath);

	    void Save();

        /// <summary>
        /// Returns a copy, so changes to the list do not touch the store.
        /// </summary>
        List<EntityDescription> CopyEntityDescriptions();
	}
}
