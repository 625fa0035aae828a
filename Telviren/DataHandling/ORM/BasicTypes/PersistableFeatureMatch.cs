/*
 * Records one pairing between two features, each located by a key, a camera id and a frame id,
 * together with a double distance between them. Every member is a settable auto-property with no
 * validation.
 */
namespace Telviren.DataHandling.ORM.BasicTypes
{
    public class PersistableFeatureMatch
    {
        public long Id
        {
            get;
            set;
        }

        public long FirstKey
        {
            get;
            set;
        }

        public long FirstCamId
        {
            get;
            set;
        }

        public long FirstFrameId
        {
            get;
            set;
        }

        public long SecondKey
        {
            get;
            set;
        }

        public long SecondCamId
        {
            get;
            set;
        }

        public long SecondFrameId
        {
            get;
            set;
        }

        public double Distance
        {
            get;
            set;
        }
    }
}
