/*
 * Runs a query text and hands back a disposable reader bundle.
 */
using System.Data.Common;

namespace Telviren.DataHandling.Interfaces
{
    public interface IDbDataReader
    {
        DataHandleResult Query(string input, out DbDataReaderResource reader);
    }
}
