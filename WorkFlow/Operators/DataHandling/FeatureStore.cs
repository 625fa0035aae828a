/*
 * Takes a packet of grouped features and converts each feature to a persistable record tagged with
 * its group key and a GPS-derived index. It inserts every record through the persistence provider
 * inside one transaction and exposes the inserted records as a new packet. Init must accept a
 * matching packet before Work runs. Result wraps whatever the most recent Work produced.
 */
using System;
using System.Collections.Generic;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using Telviren.MachineLearning.BasicTypes;
using Core.Utils.Types;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.ORM.BasicTypes;
using WorkFlow.DataStructures;
using Telviren.DataHandling.ORM.Converters;

namespace WorkFlow.Operators.DataHandling
{
    public class FeatureStore : BaseOperator
    { 

        IPacket _features;
        List<Pair<int, List<PersistableSurfFeature>>> _result;

        public IPersistenceProvider PersistenceProvider { get; set; }
        public Func<SerializebleGPSInfo> GetGPS { get; set; }

        bool _storeDescriptor = true;

        public FeatureStore()
        {
            // Overrides the field initializer, so descriptors are not stored unless
            // StoreDescriptor(true) is called.
            _storeDescriptor = false;
        }

        public void StoreDescriptor(bool store)
        {
            _storeDescriptor = store;
        }

        public bool StoreDescriptor()
        {
            return _storeDescriptor;
        }

        /// <summary>
        /// Initialize operator
        /// </summary>
        public override void Init(IPacket p)
        {
            if (p == null)
                return;

            // The type string must match exactly; any other packet is released and the operator is
            // not marked ready.
            switch (p.DataType())
            {
                case "List<Pair<int, List<IFeature>>>":
                    _features = p;
                    Ready();

                    PacketList.Add(p);
                    break;

                default:
                    p.Release();
                    break;
            }
        }

        public override void Work()
        {
            var features = _features.Data() as List<Pair<int, List<IFeature>>>;
            // If any dependency is missing, nothing is stored and _result keeps its previous
            // value.
            if (GetGPS != null && features != null && PersistenceProvider != null)
            {
                _result = new List<Pair<int, List<PersistableSurfFeature>>>();

                var gps = GetGPS();
                // Every feature in this run shares one index, one past the GPS index; for example,
                // gps.index 4 gives 5.
                var index = gps.index + 1;

                PersistenceProvider.PrepareForType<PersistableSurfFeature>();
                var transaction = PersistenceProvider.BeginTransaction();

                foreach (var item in features)
                {
                    var pair = new Pair<int, List<PersistableSurfFeature>>();
                    pair.first = item.first;
                    pair.second = new List<PersistableSurfFeature>();
                    _result.Add(pair);

                    var persisFeature = pair.second as IList<PersistableSurfFeature>;
                    foreach (var f in item.second)
                    {
                        try
                        {
                            
                            var pf = IFeaturePersistableSurfFeatures.ConvertTo(f, item.first, index);
                            if (!_storeDescriptor)
                            {
                                // Blanks the descriptor so the inserted row carries none.
                                pf.Descriptor = new float[0];
                            }
                            // Keeps the object returned by Insert rather than the one passed in.
                            pf = PersistenceProvider.Insert(pf);
                            if (!_storeDescriptor)
                            {
                                // Restores the original descriptor on the returned record, so
                                // downstream consumers still see it.
                                pf.Descriptor = f.Descriptor;
                            }
                            persisFeature.Add(pf);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                            // One failed conversion or insert rolls back the whole run and
                            // rethrows, so no partial batch is committed.
                            transaction.Rollback();
                            throw;
                        }

                    }
                }

                transaction.Commit();
            }

        }

        public override IPacket Result()
        {
            return new Packet(_result,
                Packet.DISPOSE_TYPE.DISPOSABLE,
                "List<Pair<int, List<PersistableSurfFeature>>>");
        }
    }
}
