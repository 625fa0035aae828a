/*
 * Maps a provider name of the form prefix.format, such as OSGeo.SDF, to the file-input flag and
 * file-dialog filter for that format.
 */
using System;

namespace Core.Layers.DataProviders.Controls
{
    class FDOProviderMetadataFactory : IProviderMetadataFactory
    {
        public ProviderMetadata GetMetadata(string provider)
        {//Provider name look like OSGeo.SDF or OSGeo.SQLite
            // A null name throws here; a name without a dot gives one part and falls through to
            // the default.
            var parts = provider.Split('.');
            if (parts.Length >= 2)
            {
                // Only the second segment counts, case-insensitively: "OSGeo.SQLite" gives
                // "SQLITE" and the *.sqlite filter.
                switch (parts[1].ToUpperInvariant())
                {
                    case "SDF":
                        return new ProviderMetadata(true, "SDF files (*.sdf)|*.sdf");
                    case "SHP":
                        return new ProviderMetadata(true, "SHP files (*.shp)|*.shp");
                    case "SQLITE":
                        return new ProviderMetadata(true, "SQLite files (*.sqlite)|*.sqlite");
                    case "WMS":
                        // These formats are not file based, so they get no file input and the
                        // all-files filter.
                        return new ProviderMetadata(false);
                    case "MYSQL":
                        return new ProviderMetadata(false);
                    case "SQLSERVERSPATIAL":
                        return new ProviderMetadata(false);
                    case "POSTGRESQL":
                        return new ProviderMetadata(false);
                }
            }
            // Unknown formats still return metadata, with file input on and the all-files filter.
            return new ProviderMetadata();
        }
    }
}
