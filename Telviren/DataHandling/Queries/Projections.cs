/*
 * Factory methods that build projection objects. Projections<T> fixes the entity type for lambda
 * selectors and forwards to the non-generic Projections. Each selector is reduced to the selected
 * member's name through ExpressionsHelper, so only that name is kept in the result. A null alias
 * means no alias is set.
 */
#region Using Directives

using System;
using System.Linq.Expressions;
using Telviren.DataHandling.Helpers;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Queries.Projection;

#endregion

namespace Telviren.DataHandling.Queries
{
	public static class Projections<T>
	{
		public static IProjection Property(Expression<Func<T, object>> propertySelector)
		{
			var member = ExpressionsHelper.GetMemberInfo(propertySelector);
			return Projections.Property(member.Name);
		}

		public static IProjection Count(Expression<Func<T, object>> propertySelector)
		{
			return Projections.Count<T>(propertySelector);
		}

		/// <summary>
		/// The alias comes from a member of the result type; for example, r =&gt; r.Total gives the
		/// alias "Total".
		/// </summary>
		public static IProjection Count<TResult>(Expression<Func<T, object>> propertySelector, Expression<Func<TResult, object>> aliasSelector)
		{
			return Count(propertySelector, ExpressionsHelper.GetMemberInfo(aliasSelector).Name);
		}

		public static IProjection Count(Expression<Func<T, object>> propertySelector, string alias)
		{
			return Projections.Count<T>(propertySelector, alias);
		}

		public static IProjection Group(Expression<Func<T, object>> propertySelector)
		{
			return Projections.Group<T>(propertySelector);
		}

		public static IProjection Group(Expression<Func<T, object>> propertySelector, string alias)
		{
			// Type inference sends this call to the generic Group<T> overload, which reads the
			// member name.
			return Projections.Group(propertySelector, alias);
		}
	}

	public static class Projections
	{
		public static IProjection Property<T>(Expression<Func<T, object>> propertySelector)
		{
			var member = ExpressionsHelper.GetMemberInfo(propertySelector);
			return Property(member.Name);
		}

		public static IProjection Property(string name)
		{
			return new PropertyProjection(name, null);
		}

		public static IProjection Property(string name, string alias)
		{
			return new PropertyProjection(name, alias);
		}

		public static IProjection Count(IProjection projection)
		{
			// With no alias given, the count is built with a null alias.
			return Count(projection, null);
		}

		public static IProjection Count(IProjection projection, string alias)
		{
			return new CountProjection(projection, alias);
		}

		public static IProjection Count<T>(Expression<Func<T, object>> propertySelector)
		{
			return Count(propertySelector, null);
		}

		public static IProjection Count<T>(Expression<Func<T, object>> propertySelector, string alias)
		{
			// For example, Count<Order>(o => o.Id, "n") yields a CountProjection with alias "n"
			// around PropertyProjection("Id", null).
			return Count(Property(propertySelector), alias);
		}

		public static IProjection Group(string name)
		{
			return Group(name, null);
		}

		public static IProjection Group(string name, string alias)
		{
			return new GroupProjection(name, alias);
		}

		public static IProjection Group<T>(Expression<Func<T, object>> propertySelector)
		{
			return Group(propertySelector, null);
		}

		public static IProjection Group<T>(Expression<Func<T, object>> propertySelector, string alias)
		{
			var member = ExpressionsHelper.GetMemberInfo(propertySelector);
			// Only the member name is passed on, so the grouping refers to the property by name
			// alone.
			return Group(member.Name, alias);
		}
	}
}
