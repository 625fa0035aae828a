/*
 * Base for builders that turn typed criteria into a database command on a given connection.
 */
using System.Data.Common;
using Telviren.DataHandling.Interfaces.Queries;

namespace Telviren.DataHandling.SQL.Queries
{
	public abstract class SQLBuilder
	{
		internal abstract DbCommand QueryFromCriteria<T>(DbConnection connection, ICriteria<T> criteria);
	}
}
