// Stand-in for the AMS.Profile library, which no package registry serves here: only the members
// that the program calls. A profile holds values by section and entry.
using System;
using System.Globalization;

namespace AMS.Profile
{
    public abstract class Profile
    {
        /// <returns>the stored value, or null when the entry is missing</returns>
        public abstract object GetValue(string section, string entry);

        public abstract void SetValue(string section, string entry, object value);

        public abstract void RemoveEntry(string section, string entry);

        public string GetValue(string section, string entry, string defaultValue)
        {
            object value = GetValue(section, entry);
            return value == null ? defaultValue : value.ToString();
        }

        /// <returns>the stored value, defaultValue when it is missing, 0 when it is no number</returns>
        public int GetValue(string section, string entry, int defaultValue)
        {
            return Convert(section, entry, defaultValue, text => int.Parse(text, CultureInfo.InvariantCulture));
        }

        public double GetValue(string section, string entry, double defaultValue)
        {
            return Convert(section, entry, defaultValue, text => double.Parse(text, CultureInfo.InvariantCulture));
        }

        public bool GetValue(string section, string entry, bool defaultValue)
        {
            return Convert(section, entry, defaultValue, bool.Parse);
        }

        private T Convert<T>(string section, string entry, T defaultValue, Func<string, T> parse)
        {
            string text = GetValue(section, entry, (string)null);
            if (text == null)
                return defaultValue;
            try
            {
                return parse(text.Trim());
            }
            catch (FormatException)
            {
                return default(T);
            }
            catch (OverflowException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Numbers are stored in the invariant culture, so they read back on any machine.
        /// </summary>
        protected static string AsText(object value)
        {
            return value == null ? "" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
