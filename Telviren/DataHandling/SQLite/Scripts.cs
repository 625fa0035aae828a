using System.Data.SqlClient;

using Telviren.DataHandling.Interfaces;

namespace Telviren.DataHandling.SQLite
{
    internal partial class Scripts
    {
    }
}
