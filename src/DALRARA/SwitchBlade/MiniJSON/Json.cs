using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DALRARA.SwitchBlade.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}

			Parser parser = new Parser (json);
			object result;
			if (!parser.TryParseValue (out result))
			{
				return null;
			}
			parser.SkipWhitespace ();
			if (!parser.AtEnd)
			{
				return null;
			}
			return result;
		}

		public static string Serialize(object obj)
		{
			StringBuilder builder = new StringBuilder ();
			SerializeValue (obj, builder);
			return builder.ToString ();
		}

		private sealed class Parser
		{
			private readonly string json;
			private int index;

			public Parser(string json)
			{
				this.json = json;
			}

			public bool AtEnd
			{
				get { return index >= json.Length; }
			}

			public void SkipWhitespace()
			{
				while (index < json.Length && char.IsWhiteSpace (json [index]))
				{
					index++;
				}
			}

			public bool TryParseValue(out object value)
			{
				value = null;
				SkipWhitespace ();
				if (AtEnd)
				{
					return false;
				}

				char c = json [index];
				switch (c)
				{
				case '{':
					return TryParseObject (out value);
				case '[':
					return TryParseArray (out value);
				case '"':
					string s;
					bool ok = TryParseString (out s);
					value = s;
					return ok;
				case 't':
					value = true;
					return TryConsumeWord ("true");
				case 'f':
					value = false;
					return TryConsumeWord ("false");
				case 'n':
					value = null;
					return TryConsumeWord ("null");
				default:
					if (c == '-' || (c >= '0' && c <= '9'))
					{
						return TryParseNumber (out value);
					}
					return false;
				}
			}

			private bool TryConsumeWord(string word)
			{
				if (string.CompareOrdinal (json, index, word, 0, word.Length) != 0)
				{
					return false;
				}
				index += word.Length;
				return true;
			}

			private bool TryParseObject(out object value)
			{
				value = null;
				Dictionary<string, object> table = new Dictionary<string, object> ();
				index++; // '{'
				SkipWhitespace ();
				if (!AtEnd && json [index] == '}')
				{
					index++;
					value = table;
					return true;
				}

				while (true)
				{
					SkipWhitespace ();
					if (AtEnd || json [index] != '"')
					{
						return false;
					}
					string key;
					if (!TryParseString (out key))
					{
						return false;
					}
					SkipWhitespace ();
					if (AtEnd || json [index] != ':')
					{
						return false;
					}
					index++;
					object member;
					if (!TryParseValue (out member))
					{
						return false;
					}
					table [key] = member;

					SkipWhitespace ();
					if (AtEnd)
					{
						return false;
					}
					if (json [index] == ',')
					{
						index++;
						continue;
					}
					if (json [index] == '}')
					{
						index++;
						value = table;
						return true;
					}
					return false;
				}
			}

			private bool TryParseArray(out object value)
			{
				value = null;
				List<object> array = new List<object> ();
				index++; // '['
				SkipWhitespace ();
				if (!AtEnd && json [index] == ']')
				{
					index++;
					value = array;
					return true;
				}

				while (true)
				{
					object element;
					if (!TryParseValue (out element))
					{
						return false;
					}
					array.Add (element);

					SkipWhitespace ();
					if (AtEnd)
					{
						return false;
					}
					if (json [index] == ',')
					{
						index++;
						continue;
					}
					if (json [index] == ']')
					{
						index++;
						value = array;
						return true;
					}
					return false;
				}
			}

			private bool TryParseString(out string value)
			{
				value = null;
				StringBuilder builder = new StringBuilder ();
				index++; // opening quote
				while (index < json.Length)
				{
					char c = json [index++];
					if (c == '"')
					{
						value = builder.ToString ();
						return true;
					}
					if (c != '\\')
					{
						builder.Append (c);
						continue;
					}
					if (index >= json.Length)
					{
						return false;
					}
					char escaped = json [index++];
					switch (escaped)
					{
					case '"':
					case '\\':
					case '/':
						builder.Append (escaped);
						break;
					case 'b':
						builder.Append ('\b');
						break;
					case 'f':
						builder.Append ('\f');
						break;
					case 'n':
						builder.Append ('\n');
						break;
					case 'r':
						builder.Append ('\r');
						break;
					case 't':
						builder.Append ('\t');
						break;
					case 'u':
						int code;
						if (index + 4 > json.Length ||
							!int.TryParse (json.Substring (index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						{
							return false;
						}
						builder.Append ((char)code);
						index += 4;
						break;
					default:
						return false;
					}
				}
				return false;
			}

			private bool TryParseNumber(out object value)
			{
				value = null;
				int start = index;
				bool isFloat = false;
				while (index < json.Length)
				{
					char c = json [index];
					if ((c >= '0' && c <= '9') || c == '-' || c == '+')
					{
						index++;
					}
					else if (c == '.' || c == 'e' || c == 'E')
					{
						isFloat = true;
						index++;
					}
					else
					{
						break;
					}
				}

				string number = json.Substring (start, index - start);
				if (!isFloat)
				{
					long asLong;
					if (long.TryParse (number, NumberStyles.Integer, CultureInfo.InvariantCulture, out asLong))
					{
						value = asLong;
						return true;
					}
				}
				double asDouble;
				if (double.TryParse (number, NumberStyles.Float, CultureInfo.InvariantCulture, out asDouble))
				{
					value = asDouble;
					return true;
				}
				return false;
			}
		}

		private static void SerializeValue(object value, StringBuilder builder)
		{
			if (value == null)
			{
				builder.Append ("null");
			}
			else if (value is string)
			{
				SerializeString ((string)value, builder);
			}
			else if (value is bool)
			{
				builder.Append ((bool)value ? "true" : "false");
			}
			else if (value is char)
			{
				SerializeString (value.ToString (), builder);
			}
			else if (value is IDictionary)
			{
				SerializeObject ((IDictionary)value, builder);
			}
			else if (value is IEnumerable)
			{
				SerializeArray ((IEnumerable)value, builder);
			}
			else if (value is float)
			{
				float f = (float)value;
				SerializeFloatingPoint (f.ToString ("R", CultureInfo.InvariantCulture), float.IsNaN (f) || float.IsInfinity (f), builder);
			}
			else if (value is double)
			{
				double d = (double)value;
				SerializeFloatingPoint (d.ToString ("R", CultureInfo.InvariantCulture), double.IsNaN (d) || double.IsInfinity (d), builder);
			}
			else if (value is decimal)
			{
				builder.Append (((decimal)value).ToString (CultureInfo.InvariantCulture));
			}
			else if (value is Enum)
			{
				builder.Append (Convert.ToInt64 (value, CultureInfo.InvariantCulture).ToString (CultureInfo.InvariantCulture));
			}
			else if (value is IConvertible && IsInteger (value))
			{
				builder.Append (Convert.ToString (value, CultureInfo.InvariantCulture));
			}
			else
			{
				SerializeString (value.ToString (), builder);
			}
		}

		private static void SerializeFloatingPoint(string text, bool notFinite, StringBuilder builder)
		{
			if (notFinite)
			{
				builder.Append ("null");
				return;
			}
			builder.Append (text);
			if (text.IndexOf ('.') < 0 && text.IndexOf ('E') < 0 && text.IndexOf ('e') < 0)
			{
				builder.Append (".0");
			}
		}

		private static bool IsInteger(object value)
		{
			return value is sbyte || value is byte || value is short || value is ushort
				|| value is int || value is uint || value is long || value is ulong;
		}

		private static void SerializeObject(IDictionary obj, StringBuilder builder)
		{
			bool first = true;
			builder.Append ('{');
			foreach (DictionaryEntry entry in obj)
			{
				if (!first)
				{
					builder.Append (',');
				}
				SerializeString (entry.Key.ToString (), builder);
				builder.Append (':');
				SerializeValue (entry.Value, builder);
				first = false;
			}
			builder.Append ('}');
		}

		private static void SerializeArray(IEnumerable array, StringBuilder builder)
		{
			bool first = true;
			builder.Append ('[');
			foreach (object element in array)
			{
				if (!first)
				{
					builder.Append (',');
				}
				SerializeValue (element, builder);
				first = false;
			}
			builder.Append (']');
		}

		private static void SerializeString(string str, StringBuilder builder)
		{
			builder.Append ('"');
			foreach (char c in str)
			{
				switch (c)
				{
				case '"':
					builder.Append ("\\\"");
					break;
				case '\\':
					builder.Append ("\\\\");
					break;
				case '\b':
					builder.Append ("\\b");
					break;
				case '\f':
					builder.Append ("\\f");
					break;
				case '\n':
					builder.Append ("\\n");
					break;
				case '\r':
					builder.Append ("\\r");
					break;
				case '\t':
					builder.Append ("\\t");
					break;
				default:
					if (c < ' ')
					{
						builder.Append ("\\u");
						builder.Append (((int)c).ToString ("x4", CultureInfo.InvariantCulture));
					}
					else
					{
						builder.Append (c);
					}
					break;
				}
			}
			builder.Append ('"');
		}
	}
}
