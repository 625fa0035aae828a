using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using Telviren.SDK;
#if !UNOPTIMIZED
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Common;
#endif
using Core.Utils.Gis;
using NetTopologySuite.Geometries;
using Core.Layers.Utils;

namespace Core.Layers.IO.Readers
{
    public class BaseReader : IHasLayerIOSettings
    {
        #region Properties

        public ILayerIOSettings Settings
        {
            get;
            protected set;
        }

        public string ConnectionString
        {
            get;
            private set;
        }

        public int SRID
        {
            get;
            protected set;
        }

        public EPSG Epsg
        {
            get;
            protected set;
        }

        #endregion

        #region Constructor

        public BaseReader(ILayerIOSettings iooptions)
        {
            Settings = iooptions;
            
            Epsg = EPSG.UNKOWN;
            if (Settings.Options.ContainsKey(Constants.ConnectionString))
            {
                ConnectionString = Settings.Options[Constants.ConnectionString];
            }
            if (Settings.InputFormat != EPSG.UNKOWN)
            {
                Epsg = Settings.InputFormat;
                SRID = (int) EPSG_LIST.Entry[Epsg];
                return;
            }
            if (Settings.Options.ContainsKey(Constants.SRID))
            {
                int srid =0;
                if (int.TryParse(Settings.Options[Constants.SRID],out srid))
                {
                    SRID = srid;
                }
            }
        }

        #endregion
    }
}
