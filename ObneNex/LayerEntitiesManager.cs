/*
 * Keeps an in-memory collection of entity descriptions for a recording and stores it as an XML
 * file in the recording's folder. LoadLayerEntities must run first: it sets the recording path and
 * either loads an existing file or starts empty. Get, Put, Add and CopyEntityDescriptions then
 * read or change the collection, and Save writes it back. One reader-writer lock guards the
 * collection and the descriptions path, so readers run together while changes run alone. IDs match
 * without regard to case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Utils.Types;
using ObneNex.Interfaces;

namespace ObneNex
{
    class LayerEntitiesManager : ILayerEntitiesManager, IDisposable
    {
        /// <summary>
        /// The file always sits in the recording's folder; for example, a recording at C:\rec\a.avi
        /// gives C:\rec\layer_entities.xml.
        /// </summary>
        private const string LayerEntitiesFilename = "layer_entities.xml";

        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        /// <summary>
        /// Null until a file is loaded or Save first writes one; while it is set, Save writes
        /// straight to it.
        /// </summary>
        private string _layerEntityDescriptionsPath;

        private EntityDescriptionCollection _layerEntityDescriptions = new EntityDescriptionCollection();

        /// <summary>
        /// Set on every load, outside the lock, and cleared when an existing file fails to load;
        /// Save falls back to its folder only while no descriptions path is set.
        /// </summary>
        private string _currentRecordingPath;

        /// <summary>
        /// Records the recording path so that Save can create the file later. The collection is
        /// loaded when the XML file already exists; otherwise an empty collection is used and Save
        /// creates the file next to the recording. An existing file that cannot be read clears the
        /// path, so it is not overwritten.
        /// </summary>
        public void LoadLayerEntities(string currentRecordingPath)
        {
            _currentRecordingPath = currentRecordingPath;

            string descriptionsPath = Path.Combine(Path.GetDirectoryName(currentRecordingPath), LayerEntitiesFilename);

            if (File.Exists(descriptionsPath))
            {
                _lock.EnterWriteLock();

                try
                {
                    // A file that cannot be read leaves no path to save to, so Save does not write
                    // the empty collection over it.
                    try
                    {
                        _layerEntityDescriptions = EntityDescriptionCollection.FromXmlFile(descriptionsPath);
                        _layerEntityDescriptionsPath = descriptionsPath;
                    }
                    catch (Exception)
                    {
                        _layerEntityDescriptions = new EntityDescriptionCollection();
                        _layerEntityDescriptionsPath = null;
                        _currentRecordingPath = null;
                    }
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
            else
            {
                _lock.EnterWriteLock();

                try
                {
                    _layerEntityDescriptions = new EntityDescriptionCollection();
                    _layerEntityDescriptionsPath = null;
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
        }

        public EntityDescription Get(string id)
        {
            _lock.EnterReadLock();

            try
            {
                return FindById(id);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the first match in list order, or null; callers must already hold the lock.
        /// </summary>
        private EntityDescription FindById(string id)
        {
            EntityDescription entity = _layerEntityDescriptions.EntityDescriptions.FirstOrDefault(x => CompareId(id, x));

            return entity;
        }

        /// <summary>
        /// Entries without an ID never match. Case is ignored, so "Road" matches "ROAD".
        /// </summary>
        private bool CompareId(string id, EntityDescription entity)
        {
            return entity.ID != null && entity.ID.Equals(id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces rather than rejects: every entry whose ID matches is removed, then the new one
        /// is appended at the end, so putting "Road" over "road" leaves one entry. A null or empty
        /// ID throws before the lock is taken.
        /// </summary>
        public void Put(EntityDescription entityDescription)
        {
            if (string.IsNullOrEmpty(entityDescription.ID))
                throw new InvalidOperationException("No ID");

            _lock.EnterWriteLock();

            try
            {
                _layerEntityDescriptions.EntityDescriptions.RemoveAll(x => CompareId(entityDescription.ID, x));
                _layerEntityDescriptions.EntityDescriptions.Add(entityDescription);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Unlike Put, a matching ID in any case throws and leaves the collection unchanged. The
        /// check and the append run under one write lock, so two callers cannot both add the same
        /// ID.
        /// </summary>
        public void Add(EntityDescription entityDescription)
        {
            if (string.IsNullOrEmpty(entityDescription.ID))
                throw new InvalidOperationException("No ID");

            _lock.EnterWriteLock();

            try
            {
                if (FindById(entityDescription.ID) != null)
                    throw new InvalidOperationException("An entity description with this ID is already present");

                _layerEntityDescriptions.EntityDescriptions.Add(entityDescription);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public void Save()
        {
            if (_layerEntityDescriptions == null)
                return;

            // Writing to a known path only reads the collection, so an upgradeable read lock is
            // enough; it keeps other writers out while readers go on.
            _lock.EnterUpgradeableReadLock();

            try
            {
                if (!string.IsNullOrEmpty(_layerEntityDescriptionsPath))
                {
                    _layerEntityDescriptions.ToXmlFile(_layerEntityDescriptionsPath);
                }
                else if (!string.IsNullOrEmpty(_currentRecordingPath))
                {
                    // The first write to a new file sets the path field, so the lock is upgraded
                    // to a write lock for that step.
                    _lock.EnterWriteLock();

                    try
                    {
                        string dir = Path.GetDirectoryName(_currentRecordingPath);

                        // A missing recording folder writes nothing and leaves the path unset, so
                        // a later Save tries again.
                        if (Directory.Exists(dir))
                        {
                            _layerEntityDescriptionsPath = Path.Combine(dir, LayerEntitiesFilename);
                            _layerEntityDescriptions.ToXmlFile(_layerEntityDescriptionsPath);
                        }
                    }
                    finally
                    {
                        _lock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                _lock.ExitUpgradeableReadLock();
            }
        }

        public void Dispose()
        {
            _lock.Dispose();            
        }

        /// <summary>
        /// Returns a new list holding the same description objects, so callers can enumerate it
        /// without the lock while the manager changes its own list.
        /// </summary>
        public List<EntityDescription> CopyEntityDescriptions()
        {
            _lock.EnterReadLock();

            try
            {
                return _layerEntityDescriptions.EntityDescriptions != null
                           ? _layerEntityDescriptions.EntityDescriptions.ToList()
                           : new List<EntityDescription>();
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }
    }
}
