/*
 * Returns the member that a lambda selects. A plain member access is read directly; a value-type
 * property boxed to object arrives wrapped in a conversion node, which is unwrapped first.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Telviren.DataHandling.Helpers
{
	public static class ExpressionsHelper
	{
		public static MemberInfo GetMemberInfo<T>(Expression<Func<T, object>> memberSelector)
		{
			Expression body = memberSelector.Body;
			var memberExpression = body as MemberExpression;
			if (memberExpression != null)
			{
				return memberExpression.Member;
			}

			var unaryExpression = body as UnaryExpression;
			if (unaryExpression != null)
			{
				// The cast throws InvalidCastException if the converted operand is not itself a
				// member access.
				return ((MemberExpression) unaryExpression.Operand).Member;
			}

			// Any other body shape, such as a method call, is rejected here.
			throw new ArgumentException("Unsupported member selector expression.", "memberSelector");
		}
	}
}
