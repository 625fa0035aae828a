/*
 * A named table holding an ordered, mutable list of column definitions; the list instance itself
 * is never replaced.
 */
using System.Collections.Generic;

namespace Telviren.DataHandling.SQL.Metadata
{
	public class TableDefinition
	{
		public IList<ColumnDefinition> Columns { get { return _columns; } }
		private readonly List<ColumnDefinition> _columns = new List<ColumnDefinition>(); 

		public string Name { get; set; }
	}
}
