/*
 * Wraps a database transaction behind ITransaction, forwarding commit, rollback and dispose to it;
 * only code in this assembly can create one.
 */
using System.Data;
using Telviren.DataHandling.Interfaces;

namespace Telviren.DataHandling.SQL.Transactions
{
	public class SQLTransaction : ITransaction
	{
		private readonly IDbTransaction _transaction;

		internal SQLTransaction(IDbTransaction transaction)
		{
			_transaction = transaction;
		}

		public void Commit()
		{
			_transaction.Commit();
		}

		public void Rollback()
		{
			_transaction.Rollback();
		}

		public void Dispose()
		{
			_transaction.Dispose();
		}
	}
}
