// Stand-in for OSGeo FDO: connections, the connection manager and the provider registry.
using System;
using System.Collections.ObjectModel;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Connections;
using FdoException = OSGeo.FDO.Common.Exception;

namespace OSGeo.FDO.Connections
{
    /// <summary>
    /// State of a connection.
    /// </summary>
    public enum ConnectionState
    {
        ConnectionState_Closed,
        ConnectionState_Open
    }

    /// <summary>
    /// A connection to one data store through one provider.
    /// </summary>
    public interface IConnection : IDisposable
    {
        /// <summary>
        /// Key=value pairs separated by ';', e.g. "DefaultFileLocation = C:\data".
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// The current state.
        /// </summary>
        ConnectionState ConnectionState { get; }

        /// <summary>
        /// Opens the connection; throws <see cref="FdoException"/> when the store can't be reached.
        /// </summary>
        ConnectionState Open();

        /// <summary>
        /// Closes the connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Creates a command of the given type for this connection.
        /// </summary>
        ICommand CreateCommand(CommandType commandType);
    }
}

namespace OSGeo.FDO
{
    /// <summary>
    /// Creates connections to providers by name.
    /// </summary>
    public interface IConnectionManager
    {
        /// <summary>
        /// Creates an unopened connection for the named provider ("OSGeo.SHP", "OSGeo.SHP.3.3", ...).
        /// </summary>
        IConnection CreateConnection(string providerName);
    }

    /// <summary>
    /// Lists the installed providers.
    /// </summary>
    public interface IProviderRegistry
    {
        /// <summary>
        /// The providers known to this installation.
        /// </summary>
        ClientServices.ProviderCollection GetProviders();
    }
}

namespace OSGeo.FDO.ClientServices
{
    /// <summary>
    /// Entry point to the connection manager and the provider registry.
    /// </summary>
    public static class FeatureAccessManager
    {
        private static readonly Registry _registry = new Registry();

        /// <summary>
        /// The connection manager.
        /// </summary>
        public static IConnectionManager GetConnectionManager()
        {
            return _registry;
        }

        /// <summary>
        /// The provider registry.
        /// </summary>
        public static IProviderRegistry GetProviderRegistry()
        {
            return _registry;
        }

        /// <summary>
        /// Only OSGeo.SHP works; the others are listed but refuse to open.
        /// </summary>
        private class Registry : IConnectionManager, IProviderRegistry
        {
            public IConnection CreateConnection(string providerName)
            {
                if (string.IsNullOrEmpty(providerName))
                {
                    throw new FdoException("No provider name given.");
                }
                string[] parts = providerName.Split('.');
                if (parts.Length >= 2 && parts[1].Equals("SHP", StringComparison.OrdinalIgnoreCase))
                {
                    return new Providers.ShpConnection();
                }
                return new Providers.PlainConnection(providerName);
            }

            public ProviderCollection GetProviders()
            {
                var providers = new ProviderCollection();
                foreach (string name in new[] { "OSGeo.SHP", "OSGeo.SDF", "OSGeo.SQLite", "OSGeo.WFS", "OSGeo.KingOracle" })
                {
                    providers.Add(new Provider(name));
                }
                return providers;
            }
        }
    }

    /// <summary>
    /// A registered provider.
    /// </summary>
    public class Provider
    {
        internal Provider(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The provider name used with CreateConnection.
        /// </summary>
        public string Name { get; private set; }
    }

    /// <summary>
    /// The registered providers.
    /// </summary>
    public class ProviderCollection : Collection<Provider>
    {
    }
}
