/*
 * Carries a column member, a geography to compare with, a radius and an SRID. Restrictions.Near
 * builds it, and Accept passes it to a visitor. Unlike Eq and Neq, it keeps the whole MemberInfo
 * rather than just a name.
 */
#region Using Directives

using System.Reflection;
using Telviren.DataHandling.Interfaces.Data;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

#endregion

namespace Telviren.DataHandling.Queries.Criteria
{
	public class NearGeometryCriterion : INearGeometryCriterion
	{
		private readonly double _radius;
		private MemberInfo _column;

		private IGeography _compareValue;

		public MemberInfo Column { get { return _column; } }

		public IGeography CompareValue { get { return _compareValue; } }

		public double Radius { get { return _radius; } }

		/// <summary>
		/// Restrictions.Near passes 0 here when the caller gives no SRID; Srid.WGS84 supplies 4326.
		/// </summary>
		public int Srid { get; private set; }

		public NearGeometryCriterion(MemberInfo column, IGeography compareValue, double radius, int srid)
		{
			_column = column;
			_compareValue = compareValue;
			_radius = radius;
			Srid = srid;
		}

		public void Accept(ICriteriaVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
