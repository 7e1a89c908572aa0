// Stand-in for the BestHTTP plug-in's JSON helper (BestHTTP.JSON.Json): not BestHTTP. Its parser and writer serve MiniJSONV.Json too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BestHTTP.JSON
{
	public static class Json
	{
		// Objects as Dictionary<string, object>, arrays as List<object>, numbers as double; null when not JSON.
		public static object Decode(string json) { return Parse(json, false); }

		public static string Encode(object json)
		{
			var sb = new StringBuilder();
			Write(sb, json);
			return sb.ToString();
		}

		// With longs, whole numbers come back as long.
		internal static object Parse(string s, bool longs)
		{
			int i = 0;
			try { return s == null ? null : Value(s, ref i, longs); }
			catch (Exception) { return null; }
		}

		static object Value(string s, ref int i, bool longs)
		{
			Space(s, ref i);
			char c = s[i];
			if (c == '{')
			{
				var d = new Dictionary<string, object>();
				if (Close(s, ref i, '}')) return d;
				do
				{
					Space(s, ref i);
					if (s[i] != '"') throw new FormatException();
					string key = Str(s, ref i);
					Space(s, ref i);
					if (s[i++] != ':') throw new FormatException();
					d[key] = Value(s, ref i, longs);
				} while (!Next(s, ref i, '}'));
				return d;
			}
			if (c == '[')
			{
				var l = new List<object>();
				if (Close(s, ref i, ']')) return l;
				do l.Add(Value(s, ref i, longs)); while (!Next(s, ref i, ']'));
				return l;
			}
			if (c == '"') return Str(s, ref i);
			if (Word(s, ref i, "true")) return true;
			if (Word(s, ref i, "false")) return false;
			if (Word(s, ref i, "null")) return null;
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			string n = s.Substring(start, i - start);
			if (longs && long.TryParse(n, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long whole)) return whole;
			return double.Parse(n, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		static void Space(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		// After an opening bracket: true (and past it) when the container is empty.
		static bool Close(string s, ref int i, char close)
		{
			i++;
			Space(s, ref i);
			if (s[i] != close) return false;
			i++;
			return true;
		}

		// After an element: true at the closing bracket, false at a comma.
		static bool Next(string s, ref int i, char close)
		{
			Space(s, ref i);
			char c = s[i++];
			if (c == close) return true;
			if (c != ',') throw new FormatException();
			return false;
		}

		static bool Word(string s, ref int i, string w)
		{
			if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
			i += w.Length;
			return true;
		}

		static string Str(string s, ref int i)
		{
			var sb = new StringBuilder();
			i++;
			for (char c; (c = s[i++]) != '"';)
			{
				if (c != '\\') { sb.Append(c); continue; }
				c = s[i++];
				int k = "bfnrt".IndexOf(c);
				if (k >= 0) sb.Append("\b\f\n\r\t"[k]);
				else if (c == 'u') { sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; }
				else sb.Append(c);
			}
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object o)
		{
			if (o == null) sb.Append("null");
			else if (o is string s) Quote(sb, s);
			else if (o is bool b) sb.Append(b ? "true" : "false");
			else if (o is IDictionary d)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in d)
				{
					if (!first) sb.Append(',');
					first = false;
					Quote(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
			}
			else if (o is IList l)
			{
				sb.Append('[');
				for (int i = 0; i < l.Count; i++)
				{
					if (i > 0) sb.Append(',');
					Write(sb, l[i]);
				}
				sb.Append(']');
			}
			else if (o is IFormattable && o.GetType().IsPrimitive || o is decimal) sb.Append(Convert.ToString(o, CultureInfo.InvariantCulture));
			else Quote(sb, o.ToString());
		}

		static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c == '\n') sb.Append("\\n");
				else if (c == '\r') sb.Append("\\r");
				else if (c == '\t') sb.Append("\\t");
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
	}
}
