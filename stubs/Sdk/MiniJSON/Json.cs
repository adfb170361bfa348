// Replacement for MiniJSON: JSON text to and from Dictionary<string,object>/List<object>/long/double/string/bool/null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Objects come back as Dictionary<string,object>, arrays as List<object>, integers as long,
        // other numbers as double; text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                // Newtonsoft's reader also accepts comments, single-quoted strings and unquoted
                // names, which MiniJSON does not parse.
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    if (!reader.Read())
                    {
                        return null;
                    }
                    // Like MiniJSON, whatever follows the first value is not looked at.
                    return ReadValue(reader);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ReadValue(JsonTextReader reader)
        {
            while (reader.TokenType == JsonToken.Comment)
            {
                if (!reader.Read())
                {
                    throw new JsonReaderException("unexpected end");
                }
            }
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    while (reader.Read())
                    {
                        if (reader.TokenType == JsonToken.EndObject)
                        {
                            return obj;
                        }
                        if (reader.TokenType == JsonToken.Comment)
                        {
                            continue;
                        }
                        string key = (string)reader.Value;
                        if (!reader.Read())
                        {
                            break;
                        }
                        obj[key] = ReadValue(reader);
                    }
                    throw new JsonReaderException("unterminated object");
                case JsonToken.StartArray:
                    List<object> array = new List<object>();
                    while (reader.Read())
                    {
                        if (reader.TokenType == JsonToken.EndArray)
                        {
                            return array;
                        }
                        if (reader.TokenType == JsonToken.Comment)
                        {
                            continue;
                        }
                        array.Add(ReadValue(reader));
                    }
                    throw new JsonReaderException("unterminated array");
                case JsonToken.Integer:
                    // Integers past long's range come as BigInteger; MiniJSON read them as doubles.
                    if (reader.Value is long)
                    {
                        return reader.Value;
                    }
                    return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                case JsonToken.Float:
                case JsonToken.String:
                case JsonToken.Boolean:
                    return reader.Value;
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new JsonReaderException("unexpected token " + reader.TokenType);
            }
        }

        // Dictionaries become objects, lists arrays, numbers numbers; any other object its ToString() as a string.
        public static string Serialize(object obj)
        {
            StringBuilder builder = new StringBuilder();
            SerializeValue(obj, builder);
            return builder.ToString();
        }

        private static void SerializeValue(object value, StringBuilder builder)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                SerializeString((string)value, builder);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                IDictionary dict = (IDictionary)value;
                bool first = true;
                builder.Append('{');
                foreach (object key in dict.Keys)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    SerializeString(key.ToString(), builder);
                    builder.Append(':');
                    SerializeValue(dict[key], builder);
                    first = false;
                }
                builder.Append('}');
            }
            else if (value is IList)
            {
                bool first = true;
                builder.Append('[');
                foreach (object item in (IList)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    SerializeValue(item, builder);
                    first = false;
                }
                builder.Append(']');
            }
            else if (value is char)
            {
                SerializeString(value.ToString(), builder);
            }
            else if (value is float)
            {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is uint || value is long || value is sbyte
                     || value is byte || value is short || value is ushort || value is ulong)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is double || value is decimal)
            {
                builder.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            }
            else
            {
                SerializeString(value.ToString(), builder);
            }
        }

        private static void SerializeString(string str, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c >= 32 && c <= 126)
                        {
                            builder.Append(c);
                        }
                        else
                        {
                            builder.Append("\\u");
                            builder.Append(((int)c).ToString("x4"));
                        }
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
