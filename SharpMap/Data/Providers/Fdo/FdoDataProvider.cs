/*
 * Holds one FDO connection. The two-argument constructor creates a connection for the named
 * provider through the FDO connection manager and assigns the connection string without opening
 * it. The parameterless constructor leaves the connection null until the Connection property is
 * set.
 */
using System;
using OSGeo.FDO.ClientServices;


namespace SharpMap.Data.Providers.Fdo
{
    /// <summary>
    /// Fdo provider that connects to an FDO connection for data access.
    /// </summary>
    public class FdoDataProvider
    {
        private OSGeo.FDO.Connections.IConnection _conn;

        public FdoDataProvider(string providerName, String connectionString)
        {
            _conn = FeatureAccessManager.GetConnectionManager().CreateConnection(providerName);
            _conn.ConnectionString = connectionString;
        }

        public FdoDataProvider()
        {

        }

        public OSGeo.FDO.Connections.IConnection Connection
        {
            get
            {
                return _conn;
            }
            set
            {
                _conn = value;
            }
        }
    }
}
