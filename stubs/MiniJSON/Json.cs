// Stand-in for MiniJSON's Json: Serialize writes dictionaries, lists, strings, numbers, bools and null as
// JSON text (anything else as its ToString, quoted).
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			Write(obj, sb);
			return sb.ToString();
		}

		static void Write(object value, StringBuilder sb)
		{
			if (value == null) sb.Append("null");
			else if (value is string s) WriteString(s, sb);
			else if (value is bool b) sb.Append(b ? "true" : "false");
			else if (value is IDictionary dict)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(',');
					WriteString(e.Key.ToString(), sb);
					sb.Append(':');
					Write(e.Value, sb);
					first = false;
				}
				sb.Append('}');
			}
			else if (value is IList list)
			{
				sb.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					Write(list[i], sb);
				}
				sb.Append(']');
			}
			else if (value is char c) WriteString(c.ToString(), sb);
			else if (value is float f) sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
			else if (value is double d) sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
			else if (value is decimal) sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is int || value is long || value is short || value is byte || value is sbyte || value is uint || value is ulong || value is ushort)
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			else WriteString(value.ToString(), sb);
		}

		static void WriteString(string s, StringBuilder sb)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
