/*
 * Names a property to select, with an optional alias; both can be changed after construction.
 * ToString returns only the name and leaves out the alias.
 */
using System;
using Telviren.DataHandling.Interfaces.Queries;

namespace Telviren.DataHandling.Queries.Projection
{
	[Serializable]
	public class PropertyProjection : IProjection
	{
		private string _name;
		private string _alias;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public String Alias
		{
			get
			{
				return _alias;
			}
			set
			{
				_alias = value;
			}
		}

		public PropertyProjection(string name, string alias)
		{
			_name = name;
			_alias = alias;
		}

		public override string ToString()
		{
			return _name;
		}
	}
}
