/*
 * Criteria tied to a SQL persistence provider of one dialect; every behavior comes from
 * CriteriaBase.
 */
using Telviren.DataHandling.Queries;

namespace Telviren.DataHandling.SQL.Queries
{
	public class SQLCriteria<T, TDialectProvider> : CriteriaBase<T> where TDialectProvider : ISQLDialectProvider, new()
	{
		public SQLCriteria(SQLPersistenceProvider<TDialectProvider> provider)
			: base(provider)
		{
		}
	}
}
