/*
 * Builds criteria from lambda selectors over T. Eq and Neq keep only the member name, while Near
 * keeps the full MemberInfo. Each method casts the lambda body straight to MemberExpression, so
 * the selector must be a plain member access. Unlike ExpressionsHelper, a conversion wrapper is
 * not unwrapped here; because TValue is inferred from the property, x => x.Age has no such
 * wrapper.
 */
#region Using Directives

using System;
using System.Linq.Expressions;
using System.Reflection;
using Telviren.DataHandling.Interfaces.Data;
using Telviren.DataHandling.Interfaces.Queries.Criteria;
using Telviren.DataHandling.Queries.Criteria;

#endregion

namespace Telviren.DataHandling.Queries
{
	public static class Restrictions<T>
	{
	    public static IEqCriterion Eq<TValue>(Expression<Func<T, TValue>> propertySelector, object compareValue)
	    {
			// A body that is not a member access, such as x => x.Age + 1, throws
			// InvalidCastException here.
			var body = (MemberExpression)propertySelector.Body;
			var propertyInfo = body.Member;

	        return new Eq(propertyInfo.Name, compareValue);
	    }

		public static INeqCriterion Neq<TValue>(Expression<Func<T, TValue>> propertySelector, object compareValue)
		{
			var body = (MemberExpression)propertySelector.Body;
			var propertyInfo = body.Member;

			return new Neq(propertyInfo.Name, compareValue);
		}

		public static INearGeometryCriterion Near(Expression<Func<T, IGeography>> propertySelector, IGeography compareValue, double radius)
		{
			// An SRID of 0 is passed when the caller gives none.
			return Near(propertySelector, compareValue, radius, 0);
		}

		public static INearGeometryCriterion Near(Expression<Func<T, IGeography>> propertySelector, IGeography compareValue, double radius, int srid)
		{
			var body = (MemberExpression)propertySelector.Body;
			var propertyInfo = (MemberInfo)body.Member;

			return new NearGeometryCriterion(propertyInfo, compareValue, radius, srid);
		}
	}
}
