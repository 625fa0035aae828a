/*
 * Parses a small condition language of name=value comparisons joined by "and" or "or" into a tree
 * of expression nodes once, in the constructor, then evaluates that tree against a dictionary of
 * named values on each Evaluate call. ParseExpression splits the text on the operator words,
 * ParseSubExpression turns each comparison into a variable node compared with a constant node, and
 * the operators are folded left to right with no precedence between them. A malformed comparison
 * or a dangling operator leaves the root null, so Evaluate then returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Core.Utils.UserControls
{
internal class ConfigurableGUIControlComboBoxDataSourceConditionExpression
{
	private readonly ExpressionNode _rootNode;

	public ConfigurableGUIControlComboBoxDataSourceConditionExpression(string expression)
	{
		_rootNode = ParseExpression(expression);
	}

	private ExpressionNode ParseExpression(string expression)
	{
		ExpressionNode result = null;

		// Because the pattern has capturing groups, Regex.Split keeps each matched operator, with
		// its surrounding whitespace, as its own element, so "a=1 or b=2" queues "a=1", " or ",
		// "b=2".
		var subExpressions = new Queue<string>(SubExpressionPattern.Split(expression));

		if (subExpressions.Count >= 3)
			Console.WriteLine("BAM");

		// Operators are folded strictly left to right, so "a=1 or b=2 and c=3" becomes (a=1 or
		// b=2) and c=3.
		while (subExpressions.Any())
		{
			string subExpression = subExpressions.Dequeue();

			if (SubExpressionPattern.IsMatch(subExpression))
			{
				if (result == null)
					return null; // Can't have an operator with no left-operand.

				ExpressionNode right = ParseExpression(subExpressions.Dequeue());
				if (right == null)
					return null; // Nor an operator with a missing or unparsable right-operand.

				// Trim drops the whitespace captured with the word; any operator that is not "or"
				// counts as "and".
				if (subExpression.Trim().Equals("or", StringComparison.OrdinalIgnoreCase))
					result = new DisjunctionExpressionNode(result, right);
				else
					result = new ConjunctionExpressionNode(result, right);
			}
			else
			{
				result = ParseSubExpression(subExpression);
			}
		}

		return result;
	}

	private ExpressionNode ParseSubExpression(string subExpression)
	{
		// Empty entries are removed, so "a==1" also yields two sides, while "a=1=2" yields three
		// and fails. Sides are not trimmed, so "a = 1" looks up the key "a " against the constant
		// " 1".
		string[] sides = subExpression.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

		if (sides.Length == 2)
			return new ComparisonExpressionNode(new VariableExpressionNode(sides[0]), new ConstantExpressionNode(sides[1]));

		return null;
	}

	public bool Evaluate(Dictionary<string, object> values)
	{
		var context = new EvaluationContext(values);
		// A null root means parsing failed, and the result is false without reading the values.
		return _rootNode != null && (bool) _rootNode.Evaluate(context);
	}

	/// <summary>
	/// Whitespace is required on both sides of the word, so a comparison such as "brand=x" is not
	/// split at the "and" inside it.
	/// </summary>
	private static readonly Regex SubExpressionPattern = new Regex(@"(\s+and\s+)|(\s+or\s+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

	private class EvaluationContext
	{
		public Dictionary<string, object> Values { get; private set; }

		public EvaluationContext(Dictionary<string, object> values)
		{
			Values = values;
		}
	}

	private abstract class ExpressionNode
	{
		public abstract object Evaluate(EvaluationContext context);
	}

	private class ConjunctionExpressionNode : ExpressionNode
	{
		private readonly ExpressionNode _left;
		private readonly ExpressionNode _right;

		public ConjunctionExpressionNode(ExpressionNode left, ExpressionNode right)
		{
			_left = left;
			_right = right;
		}

		public override object Evaluate(EvaluationContext context)
		{
			return (bool) _left.Evaluate(context) && (bool) _right.Evaluate(context);
		}
	}

	private class DisjunctionExpressionNode : ExpressionNode
	{
		private readonly ExpressionNode _left;
		private readonly ExpressionNode _right;

		public DisjunctionExpressionNode(ExpressionNode left, ExpressionNode right)
		{
			_left = left;
			_right = right;
		}

		public override object Evaluate(EvaluationContext context)
		{
			return (bool) _left.Evaluate(context) || (bool) _right.Evaluate(context);
		}
	}

	private class VariableExpressionNode : ExpressionNode
	{
		private readonly string _variableName;

		public VariableExpressionNode(string variableName)
		{
			_variableName = variableName;
		}

		public override object Evaluate(EvaluationContext context)
		{
			object result = null;
			// A missing key yields null rather than an exception, and the comparison then treats
			// it as unequal.
			if (!context.Values.TryGetValue(_variableName, out result))
				return null;

			return result;
		}
	}

	private class ComparisonExpressionNode : ExpressionNode
	{
		private readonly ExpressionNode _left;
		private readonly ExpressionNode _right;

		public ComparisonExpressionNode(ExpressionNode left, ExpressionNode right)
		{
			_left = left;
			_right = right;
		}

		public override object Evaluate(EvaluationContext context)
		{
			object left = _left.Evaluate(context);
			object right = _right.Evaluate(context);

			// Constant nodes never yield null, so a missing or null variable makes the comparison
			// false.
			if (left == null || right == null)
				return left == right;

			// Object.Equals compares runtime types, and numeric constants are doubles, so a stored
			// int 5 does not equal the constant 5; the value must be a double.
			return left.Equals(right);
		}
	}

	private class ConstantExpressionNode : ExpressionNode
	{
		private static readonly Regex StringConstantPattern = new Regex("^'(.*)'$", RegexOptions.Compiled);

		private object _value;

		public ConstantExpressionNode(string constant)
		{
			// A quoted constant stays a string with its quotes removed, so "'5'" becomes the
			// string "5" rather than a number.
			Match match = StringConstantPattern.Match(constant);
			if (match.Success)
			{
				_value = match.Groups[1].Value;
				return;
			}

			double parsed;
			// Invariant culture with thousands separators and exponents allowed, so "1,000.5"
			// becomes 1000.5 and "1e3" becomes 1000.
			if (double.TryParse(
				constant,
				System.Globalization.NumberStyles.AllowLeadingWhite |
				System.Globalization.NumberStyles.AllowTrailingWhite |
				System.Globalization.NumberStyles.AllowLeadingSign |
				System.Globalization.NumberStyles.AllowDecimalPoint |
				System.Globalization.NumberStyles.AllowThousands |
				System.Globalization.NumberStyles.AllowExponent,
				System.Globalization.CultureInfo.InvariantCulture,
				out parsed))
			{
				_value = parsed;
				return;
			}

			// Unquoted text that is not a number is kept as is, so it is compared as a string.
			_value = constant;
		}

		public override object Evaluate(EvaluationContext context)
		{
			return _value;
		}
	}
}
}
