using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Daldevel.RemoteDesktopManager
{
	public static class ModelExtensions
	{
		public static string PropertyKey<T>(this T model, Expression<Func<T, object>> property)
		{
			if (property == null)
				throw new ArgumentNullException(nameof(property));

			Expression body = property.Body;
			if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
			{
				body = unary.Operand;
			}

			var names = new List<string>();
			while (body is MemberExpression member)
			{
				names.Insert(0, member.Member.Name);
				body = member.Expression;
			}

			if (names.Count == 0 || !(body is ParameterExpression))
				throw new ArgumentException("The expression must be a chain of properties of its parameter.", nameof(property));

			return string.Join(".", names);
		}
	}
}
