/*
 * Ties an image Path to a LocationId and an Offset as a plain IPersistable record with no
 * validation.
 */
namespace Telviren.DataHandling.ORM.BasicTypes
{
    using Interfaces;
    using Interfaces.Data;

    public class PersistableImage : IPersistable
    {
        public long LocationId
        {
            get;
            set;
        }

        public long Offset
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }
    }
}
