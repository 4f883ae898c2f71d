/*
 * Parses and evaluates label formulas in one recursive-descent pass, with a shared position passed
 * by ref. Evaluate calls Expression, which joins Terms on '+'. A Term is a quoted literal or a
 * function call, and each argument of a call is again an Expression, so calls can nest. Function
 * results come from four static resolvers, each of which must be set before a formula calling its
 * function is evaluated; a formula made only of literals needs none. Any error other than a
 * FormulaException is wrapped into one that carries the formula text.
 */
using System;
using System.Globalization;
using System.Text;

namespace Common.Formula
{
	public interface IFieldResolver
	{
		string GetField(string table, string field);
	}

	public interface IVariableResolver
	{
		string GetVariable(string name);
	}

	public interface IWeightResolver
	{
		decimal GetWeight();
	}

	public interface ICRPTResolver
	{
		string GetCRPT();
	}

	public class FormulaException : Exception
	{
		public FormulaException(string formula, string message) : base($"Ошибка в формуле «{formula}»: {message}")
		{
		}
	}

	/// <summary>
	/// Evaluates label formulas: string literals in single quotes ('' is a quote inside one),
	/// joined by '+', and the functions FIELD('table', 'field') of the selected rows,
	/// VAR('name'), WEIGHT() and CRPTGET(). For example FIELD('Products', 'Name') + ' ' + WEIGHT().
	/// </summary>
	public static class Functions
	{
		/// <summary>
		/// These are process-wide: each setter replaces the resolver used by every later
		/// evaluation.
		/// </summary>
		private static IFieldResolver mS_fieldResolver;
		private static IVariableResolver mS_variableResolver;
		private static IWeightResolver mS_weightResolver;
		private static ICRPTResolver mS_crptResolver;

		public static void SetFieldResolver(IFieldResolver resolver) => mS_fieldResolver = resolver;
		public static void SetVariableResolver(IVariableResolver resolver) => mS_variableResolver = resolver;
		public static void SetWeightResolver(IWeightResolver resolver) => mS_weightResolver = resolver;
		public static void SetCRPTResolver(ICRPTResolver resolver) => mS_crptResolver = resolver;

		public static string Evaluate(string formula)
		{
			var position = 0;
			try
			{
				var result = Expression(formula ?? string.Empty, ref position);
				// Only spaces may follow the whole expression, so "'a' 'b'" stops after 'a' and
				// fails as extra text.
				SkipSpaces(formula, ref position);
				if (position < formula.Length)
					throw new FormatException($"лишний текст с позиции {position + 1}");
				return result;
			}
			catch (FormulaException)
			{
				// It is rethrown unchanged so it is not wrapped a second time.
				throw;
			}
			catch (Exception e)
			{
				throw new FormulaException(formula, e.Message);
			}
		}

		private static void SkipSpaces(string text, ref int position)
		{
			while (position < text.Length && char.IsWhiteSpace(text[position])) position++;
		}

		private static bool Next(string text, ref int position, char c)
		{
			SkipSpaces(text, ref position);
			if (position < text.Length && text[position] == c)
			{
				position++;
				return true;
			}
			return false;
		}

		private static string Expression(string text, ref int position)
		{
			var result = new StringBuilder(Term(text, ref position));
			while (Next(text, ref position, '+'))
				result.Append(Term(text, ref position));
			return result.ToString();
		}

		private static string Term(string text, ref int position)
		{
			SkipSpaces(text, ref position);
			if (Next(text, ref position, '\''))
			{
				var literal = new StringBuilder();
				while (true)
				{
					if (position >= text.Length) throw new FormatException("не закрыта кавычка");
					// A quote followed by another quote is an escaped quote, and a lone quote ends
					// the literal: 'a''b' yields a'b.
					if (text[position] == '\'' && (position + 1 >= text.Length || text[position + 1] != '\''))
						break;
					if (text[position] == '\'') position++;
					literal.Append(text[position++]);
				}
				// This steps past the closing quote that the loop stopped on.
				position++;
				return literal.ToString();
			}

			var start = position;
			while (position < text.Length && char.IsLetter(text[position])) position++;
			// Names are letters only and are compared upper-cased, so field(...) works like
			// FIELD(...).
			var name = text.Substring(start, position - start).ToUpperInvariant();
			if (name.Length == 0)
				throw new FormatException($"ожидалась строка или функция с позиции {start + 1}");
			if (!Next(text, ref position, '('))
				throw new FormatException($"после {name} ожидалась '('");
			var args = new System.Collections.Generic.List<string>();
			if (!Next(text, ref position, ')'))
			{
				// Arguments are full expressions, so FIELD('Prod' + 'ucts', 'Name') is valid;
				// empty parentheses give no arguments.
				do args.Add(Expression(text, ref position)); while (Next(text, ref position, ','));
				if (!Next(text, ref position, ')'))
					throw new FormatException($"не закрыта скобка функции {name}");
			}

			switch (name)
			{
				// A name matches only together with its argument count, so a known name with the
				// wrong count falls to the default error.
				case "FIELD" when args.Count == 2:
					return Resolver(mS_fieldResolver).GetField(args[0], args[1]);
				case "VAR" when args.Count == 1:
					return Resolver(mS_variableResolver).GetVariable(args[0]);
				case "WEIGHT" when args.Count == 0:
					// The weight is always shown with three decimals and a point, whatever the
					// culture: 1.5 gives "1.500".
					return Resolver(mS_weightResolver).GetWeight().ToString("0.000", CultureInfo.InvariantCulture);
				case "CRPTGET" when args.Count == 0:
					return Resolver(mS_crptResolver).GetCRPT();
				default:
					throw new FormatException($"неизвестная функция {name} с {args.Count} аргументами");
			}
		}

		/// <summary>
		/// Returns the resolver, or throws an error naming its interface, which Evaluate then
		/// wraps.
		/// </summary>
		private static T Resolver<T>(T resolver) where T : class =>
			resolver ?? throw new InvalidOperationException("не задан " + typeof(T).Name);
	}
}
