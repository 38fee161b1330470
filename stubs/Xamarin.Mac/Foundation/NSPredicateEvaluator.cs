// Stands in for the macOS framework (Foundation): evaluates the predicate format language of NSPredicate
// (comparisons, CONTAINS/BEGINSWITH/ENDSWITH/LIKE/MATCHES/IN with [cd], ANY/ALL/NONE, NOT/AND/OR, %@ and %K arguments).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Foundation
{
	static class PredicateEvaluator
	{
		public static bool Evaluate (string format, NSObject [] args, NSObject obj)
		{
			var p = new Parser (Tokenize (format), args, obj);
			var r = p.ParseOr ();
			if (p.pos != p.tokens.Count)
				throw new ArgumentException ("Unable to parse the format string \"" + format + "\"");
			return r;
		}

		static List<string> Tokenize (string s)
		{
			var tokens = new List<string> ();
			int i = 0;
			while (i < s.Length) {
				char c = s [i];
				if (char.IsWhiteSpace (c)) { i++; continue; }
				if (c == '\'' || c == '"') {
					var sb = new StringBuilder ("\"");
					i++;
					while (i < s.Length && s [i] != c) {
						if (s [i] == '\\' && i + 1 < s.Length)
							i++;
						sb.Append (s [i++]);
					}
					i++;
					tokens.Add (sb.ToString ());
					continue;
				}
				if ("()[],{}".IndexOf (c) >= 0) { tokens.Add (c.ToString ()); i++; continue; }
				if ("=!<>&|".IndexOf (c) >= 0) {
					int j = i;
					while (j < s.Length && "=!<>&|".IndexOf (s [j]) >= 0)
						j++;
					tokens.Add (s.Substring (i, j - i));
					i = j;
					continue;
				}
				int k = i;
				while (k < s.Length && !char.IsWhiteSpace (s [k]) && "()[],{}=!<>&|'\"".IndexOf (s [k]) < 0)
					k++;
				tokens.Add (s.Substring (i, k - i));
				i = k;
			}
			return tokens;
		}

		sealed class Parser
		{
			public readonly List<string> tokens;
			public int pos;
			readonly NSObject [] args;
			int argIndex;
			readonly NSObject target;

			public Parser (List<string> tokens, NSObject [] args, NSObject target)
			{
				this.tokens = tokens;
				this.args = args;
				this.target = target;
			}

			string Peek => pos < tokens.Count ? tokens [pos] : null;

			bool Accept (params string [] words)
			{
				if (Peek != null && words.Any (w => string.Equals (w, Peek, StringComparison.OrdinalIgnoreCase))) {
					pos++;
					return true;
				}
				return false;
			}

			void Expect (string t)
			{
				if (!Accept (t))
					throw new ArgumentException ("Expected " + t + " in predicate");
			}

			public bool ParseOr ()
			{
				bool r = ParseAnd ();
				while (Accept ("OR", "||")) {
					bool rhs = ParseAnd ();
					r = r || rhs;
				}
				return r;
			}

			bool ParseAnd ()
			{
				bool r = ParseNot ();
				while (Accept ("AND", "&&")) {
					bool rhs = ParseNot ();
					r = r && rhs;
				}
				return r;
			}

			bool ParseNot ()
			{
				if (Accept ("NOT", "!"))
					return !ParseNot ();
				if (Peek == "(") {
					// a parenthesised predicate (an expression in parentheses is not supported)
					pos++;
					bool r = ParseOr ();
					Expect (")");
					return r;
				}
				if (Accept ("TRUEPREDICATE"))
					return true;
				if (Accept ("FALSEPREDICATE"))
					return false;
				return ParseComparison ();
			}

			bool ParseComparison ()
			{
				string quantifier = null;
				if (Accept ("ANY", "SOME")) quantifier = "ANY";
				else if (Accept ("ALL")) quantifier = "ALL";
				else if (Accept ("NONE")) quantifier = "NONE";
				var left = ParseExpression ();
				var op = tokens [pos++].ToUpperInvariant ();
				bool ci = false, di = false;
				if (Peek == "[") {
					pos++;
					var mods = tokens [pos++].ToLowerInvariant ();
					ci = mods.Contains ("c");
					di = mods.Contains ("d");
					Expect ("]");
				}
				var right = ParseExpression ();
				if (quantifier == null)
					return Compare (left, op, right, ci, di);
				var items = Items (left);
				switch (quantifier) {
				case "ANY": return items.Any (i => Compare (i, op, right, ci, di));
				case "ALL": return items.All (i => Compare (i, op, right, ci, di));
				default: return !items.Any (i => Compare (i, op, right, ci, di));
				}
			}

			object ParseExpression ()
			{
				var t = tokens [pos++];
				if (t.StartsWith ("\"", StringComparison.Ordinal))
					return t.Substring (1);
				if (t == "{") {
					var list = new List<object> ();
					while (Peek != "}") {
						list.Add (ParseExpression ());
						Accept (",");
					}
					pos++;
					return list;
				}
				if (t == "%@")
					return Unwrap (args [argIndex++]);
				if (t == "%K")
					return Unwrap (target?.ValueForKeyPath (new NSString (args [argIndex++].ToString ())));
				switch (t.ToUpperInvariant ()) {
				case "NIL": case "NULL": return null;
				case "YES": case "TRUE": return true;
				case "NO": case "FALSE": return false;
				case "SELF": return Unwrap (target);
				}
				if (double.TryParse (t, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
					return d;
				var path = t.StartsWith ("SELF.", StringComparison.OrdinalIgnoreCase) ? t.Substring (5) : t;
				return Unwrap (target?.ValueForKeyPath (new NSString (path)));
			}

			static object Unwrap (NSObject o)
			{
				switch (o) {
				case null: case NSNull _: return null;
				case NSString s: return s.ToString ();
				case NSNumber n: return n.DoubleValue;
				case NSArray a: return a.Select (Unwrap).ToList ();
				case NSSet set: return set.ToArray ().Select (Unwrap).ToList ();
				case NSDate date: return (DateTime) date;
				}
				return o;
			}

			static IEnumerable<object> Items (object value) => value is List<object> l ? l : value == null ? Enumerable.Empty<object> () : new [] { value };

			static string Fold (object o, bool ci, bool di)
			{
				var s = o?.ToString () ?? string.Empty;
				if (di) {
					var sb = new StringBuilder ();
					foreach (var ch in s.Normalize (NormalizationForm.FormD))
						if (CharUnicodeInfo.GetUnicodeCategory (ch) != UnicodeCategory.NonSpacingMark)
							sb.Append (ch);
					s = sb.ToString ();
				}
				return ci ? s.ToLowerInvariant () : s;
			}

			static bool Compare (object left, string op, object right, bool ci, bool di)
			{
				switch (op) {
				case "CONTAINS":
					if (left is List<object> ll)
						return ll.Any (i => Compare (i, "==", right, ci, di));
					return left != null && Fold (left, ci, di).Contains (Fold (right, ci, di));
				case "BEGINSWITH": return left != null && Fold (left, ci, di).StartsWith (Fold (right, ci, di), StringComparison.Ordinal);
				case "ENDSWITH": return left != null && Fold (left, ci, di).EndsWith (Fold (right, ci, di), StringComparison.Ordinal);
				case "LIKE":
					var pattern = "^" + Regex.Escape (Fold (right, ci, di)).Replace ("\\*", ".*").Replace ("\\?", ".") + "$";
					return left != null && Regex.IsMatch (Fold (left, ci, di), pattern, RegexOptions.Singleline);
				case "MATCHES": return left != null && Regex.IsMatch (left.ToString (), "^(?:" + right + ")$", ci ? RegexOptions.IgnoreCase : RegexOptions.None);
				case "IN":
					if (right is List<object> rl)
						return rl.Any (i => Compare (left, "==", i, ci, di));
					return left != null && Fold (right, ci, di).Contains (Fold (left, ci, di));
				}
				int c;
				if (left == null || right == null) {
					c = left == null && right == null ? 0 : left == null ? -1 : 1;
					if (op == "==" || op == "=") return c == 0;
					if (op == "!=" || op == "<>") return c != 0;
					return false;
				}
				if (left is bool lb) left = lb ? 1.0 : 0.0;
				if (right is bool rb) right = rb ? 1.0 : 0.0;
				if (left is double ld && right is double rd)
					c = ld.CompareTo (rd);
				else if (left is DateTime ldt && right is DateTime rdt)
					c = ldt.CompareTo (rdt);
				else
					c = string.CompareOrdinal (Fold (left, ci, di), Fold (right, ci, di));
				switch (op) {
				case "==": case "=": return c == 0;
				case "!=": case "<>": return c != 0;
				case "<": return c < 0;
				case "<=": case "=<": return c <= 0;
				case ">": return c > 0;
				case ">=": case "=>": return c >= 0;
				}
				throw new ArgumentException ("Unsupported operator " + op + " in predicate");
			}
		}
	}
}
