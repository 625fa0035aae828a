/*
 * Runs aggregate queries through a persistence provider and caches the results in fields for later
 * reads: a count over location rows, the distinct camera ids from SURF feature rows, and feature
 * counts per camera and frame. The getters return only what the last query stored. QueryAll runs
 * the queries in the order the per-frame query needs, since that query refuses to run while no
 * camera ids are cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telviren.DataHandling.ORM.BasicTypes;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Queries;

namespace Telviren.DataHandling.ORM.BasicQueries
{
    public class BasicTypeQuerier
    {
        /// <summary>
        /// Set only by QueryFrameCount, so it reads zero until that runs.
        /// </summary>
        private int _frameCount;
        
        private List<int> _camIds = new List<int>();
        
        //grouped by cam, frame, count
        private List<CamFrameFeatureCount> _features = new List<CamFrameFeatureCount>();

        /// <summary>
        /// Supplied at construction, and every query builds its criteria from it.
        /// </summary>
        private IPersistenceProvider _provider;

        public BasicTypeQuerier(IPersistenceProvider provider)
        {
            _provider = provider;
        }

        public int FrameCount()
        {
            return _frameCount;
        }
        /// <summary>
        /// Returns the cached list itself, so a caller's changes show in later calls until the next
        /// QueryCamIds replaces it.
        /// </summary>
        public List<int> CamIds()
        {
            return _camIds;
        }
        public List<CamFrameFeatureCount> FeatureCount()
        {
            return _features;
        }
        /// <summary>
        /// Queried fresh on each call rather than cached; any exception while preparing or listing
        /// yields an empty list instead.
        /// </summary>
        public List<PersistableLocationRow> Locations()
        {
            try
            {
                _provider.PrepareForType<PersistableLocationRow>();
                return _provider.CreateCriteria<PersistableLocationRow>().List().ToList();

            }
            catch (Exception)
            {
                return new List<PersistableLocationRow>();
            }

        }
        public void QueryAll()
        {
            QueryFrameCount();
            QueryCamIds();
            QueryFeaturesPerFramePerCam();
        }
        
        public void QueryFrameCount()
        {
            ICriteria<PersistableLocationRow> c = _provider.CreateCriteria<PersistableLocationRow>();
            
            c.SetProjection(
                Projections<PersistableLocationRow>.Count<IdCountGroup>(
                x => x.Id,
                y => y.Count)
            );

            IEnumerable<IdCountGroup> resultIdCountGroup = c.List<IdCountGroup>();
            
            // The count projection is expected to give one row; First throws if the result is
            // empty.
            IdCountGroup resultCount = resultIdCountGroup.First();
            _frameCount = resultCount.Count;
        }
        
        public void QueryCamIds()
        {
            ICriteria<PersistableSurfFeature> c = _provider.CreateCriteria<PersistableSurfFeature>();
            c.SetProjection(
                Projections<PersistableSurfFeature>.Group(x => x.CamId)
                );

            List<GroupyCamId> resultCamIds = c.List<GroupyCamId>().ToList();
            // Replaces the cached list with a new one holding one id per grouped row.
            _camIds = resultCamIds.Select(x => x.CamId).ToList();
        }

        public void QueryFeaturesPerFramePerCam()
        {
            // QueryCamIds must already have found at least one camera; the ids are only checked
            // here and do not filter the query.
            if (_camIds == null || _camIds.Count == 0)
            {
                throw new Exception("No Camera ids found, either refresh or update Provider");
            }

            ICriteria<PersistableSurfFeature> c = _provider.CreateCriteria<PersistableSurfFeature>();
            // Grouping by camera and then frame gives one result row per camera/frame pair with
            // its feature count, e.g. camera 2, frame 15, count 40.
            c.SetProjection(
                Projections<PersistableSurfFeature>.Group(x => x.CamId),
                Projections<PersistableSurfFeature>.Group(x => x.FrameId),
                Projections<PersistableSurfFeature>.Count<CamFrameFeatureCount>(
                    x => x.Id,
                    y => y.Count)
            );
            _features = c.List<CamFrameFeatureCount>().ToList();
        }
        
        //Structure to hold the query for Frame Count
        private class IdCountGroup
        {
            public int Id
            {
                get;
                set;
            }
            public int Count
            {
                get;
                set;
            }
        }

        //Structure of the query for get list of cameras
        private class GroupyCamId
        {
            public int CamId
            {
                get;
                set;
            }

        }
    }
}
