using System;
using System.Text.RegularExpressions;

namespace ZennoVik
{
    public static class StringExtension
    {
        /// <summary>
        /// string.Format with the format as receiver, e.g. "{0:D4}".Sprintf(7) gives "0007".
        /// </summary>
        public static string Sprintf(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// The enum member of that exact name; an unknown name throws ArgumentException.
        /// </summary>
        public static T ToEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// "TopLeft" gives "top_left": an underscore before each capital that follows a lower-case
        /// letter or digit, then all lower case.
        /// </summary>
        public static string ToLowerSnakeCase(this string value)
        {
            return Regex.Replace(value, "(?<=[a-z0-9])([A-Z])", "_$1").ToLower();
        }
    }
}
