/*
 * Parses JSON text by recursive descent. ParseValue looks at the first non-white character and
 * takes the object, array, string, literal or number branch. All calls share one index passed by
 * ref, and each call leaves it just after the value it read. JsonDecode starts at 0 and returns
 * the first value, ignoring any text after it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Bravebex.Utils
{
    /// <summary>
    /// Liest JSON-Text: Objekte werden zu Hashtable, Listen zu ArrayList, Zahlen zu double,
    /// Texte zu string, true/false zu bool und null zu null.
    /// </summary>
    public static class JSON
    {
        /// <returns>der Wert, oder null, wenn der Text kein JSON ist</returns>
        public static object JsonDecode(string json)
        {
            // An empty or truncated text runs the index past the end. That
            // IndexOutOfRangeException, a Substring ArgumentOutOfRangeException or a bad number's
            // FormatException gives null instead of propagating.
            try
            {
                int index = 0;
                return ParseValue(json, ref index);
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        private static void SkipWhite(string json, ref int index)
        {
            while (index < json.Length && char.IsWhiteSpace(json[index]))
                index++;
        }

        private static object ParseValue(string json, ref int index)
        {
            SkipWhite(json, ref index);
            char c = json[index];
            if (c == '{')
            {
                Hashtable table = new Hashtable();
                index++;
                SkipWhite(json, ref index);
                // The loop ends at the closing brace. A comma after a member is consumed if
                // present, so the next pass starts at the next key or at '}'.
                while (json[index] != '}')
                {
                    // Keys are parsed as general values and then cast to string.
                    string key = (string)ParseValue(json, ref index);
                    SkipWhite(json, ref index);
                    Expect(json, ref index, ':');
                    // A repeated key overwrites the earlier value in the Hashtable.
                    table[key] = ParseValue(json, ref index);
                    SkipWhite(json, ref index);
                    if (json[index] == ',')
                        index++;
                    SkipWhite(json, ref index);
                }
                index++;
                return table;
            }
            if (c == '[')
            {
                ArrayList list = new ArrayList();
                index++;
                SkipWhite(json, ref index);
                while (json[index] != ']')
                {
                    list.Add(ParseValue(json, ref index));
                    SkipWhite(json, ref index);
                    if (json[index] == ',')
                        index++;
                    SkipWhite(json, ref index);
                }
                index++;
                return list;
            }
            if (c == '"')
                return ParseString(json, ref index);
            // Only a prefix is compared, so "trueX" yields true and leaves the index on 'X' for
            // the caller.
            foreach (var literal in new[] { Tuple.Create("true", (object)true), Tuple.Create("false", (object)false), Tuple.Create("null", (object)null) })
            {
                if (string.CompareOrdinal(json, index, literal.Item1, 0, literal.Item1.Length) == 0)
                {
                    index += literal.Item1.Length;
                    return literal.Item2;
                }
            }
            // Anything else is read as a number from the run of characters in "+-0123456789.eE",
            // using the invariant culture so '.' is the decimal point. An empty or malformed run,
            // such as an unquoted word, makes double.Parse throw FormatException.
            int start = index;
            while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) != -1)
                index++;
            return double.Parse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static void Expect(string json, ref int index, char c)
        {
            if (json[index] != c)
                throw new FormatException("'" + c + "' erwartet bei " + index);
            index++;
        }

        private static string ParseString(string json, ref int index)
        {
            StringBuilder result = new StringBuilder();
            index++;
            // An escaped quote is consumed by the escape branch below, so only an unescaped quote
            // ends the string.
            while (json[index] != '"')
            {
                char c = json[index++];
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }
                c = json[index++];
                switch (c)
                {
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'u':
                        result.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber));
                        index += 4;
                        break;
                    // Other escapes, such as \", \\ and \/, yield the character itself.
                    default: result.Append(c); break;
                }
            }
            // Skips the closing quote.
            index++;
            return result.ToString();
        }
    }
}
