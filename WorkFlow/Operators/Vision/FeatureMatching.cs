/*
 * Shows a form and hands it the feature lists carried by the latest accepted packet. Init keeps
 * only packets of type "List<Pair<int, List<PersistableSurfFeature>>>", storing the newest and
 * queueing it, and releases all others. Work passes that stored list to the form's AddList. Result
 * returns null.
 */
using Telviren.Vision.FeatureMatching;
using Core.Utils.Types;
using System.Collections.Generic;
using WorkFlow.Interfaces;

using Core.Models.Types;
using Telviren.DataHandling.ORM.BasicTypes;

namespace WorkFlow.Operators.Vision
{
    public class FeatureMatching : BaseOperators.BaseOperator
    {
        /// <summary>
        /// Most recent accepted packet; Work reads from it, so Init must have accepted one first.
        /// </summary>
        private IPacket _pfeatures;
        private FeatureMatchingForm _form;
        public FeatureMatchingForm Form()
        {
            return _form;
        }
        public FeatureMatching()
        {
            // The form is created and shown as soon as the operator is constructed.
            _form = new FeatureMatchingForm();
            _form.Show();
        }

        public override void Init(IPacket p)
        {
            if (p == null)
                return;
            switch (p.DataType())
            {
                case ("List<Pair<int, List<PersistableSurfFeature>>>"):
                    {
                        _pfeatures = p;
                        Ready();
                        PacketList.Add(p);
                        break;
                    }
                default:
                    {
                        p.Release();
                        break;
                    }
            }
        }
        public override void Work()
        {
            var features = _pfeatures.Data() as List<Pair<int, List<PersistableSurfFeature>>>;
            _form.AddList(features);
        }
        public override IPacket Result()
        {
            return null;
        }

    }
}
