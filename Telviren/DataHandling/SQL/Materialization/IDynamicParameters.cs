/*
 * Contract for objects that add their own parameters to a command for a given identity.
 */
using System.Data;

namespace Telviren.DataHandling.SQL.Materialization
{
    public interface IDynamicParameters
    {
        void AddParameters(IDbCommand command, Identity identity);
    }
}
