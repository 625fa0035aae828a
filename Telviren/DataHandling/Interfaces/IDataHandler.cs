using System.Data.Common;

namespace Telviren.DataHandling.Interfaces
{
    /// <summary>
    /// Connection lifecycle for a data source. Failures come back as results rather than
    /// exceptions.
    /// </summary>
    public interface IDataHandler
    {
        /// <summary>
        /// Open a connection to the database
        /// </summary>
        DataHandleResult Open(string connection);

        /// <summary>
        /// Close the currently open connection.
        /// </summary>
        DataHandleResult Close();

        /// <summary>
        /// Create the datasource. Fails if there already exists a datasource with the name.
        /// </summary>
        DataHandleResult Create(string datasource);

        /// <summary>
        /// Check if the datasource has an open connection.
        /// </summary>
        DataHandleResult IsOpen(out bool open);
    }
}
