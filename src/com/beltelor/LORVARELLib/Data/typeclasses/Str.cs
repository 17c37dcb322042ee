/*
 * Extension methods that turn strings and integers into display text; numbers use the invariant
 * culture, so the text does not change with the device's culture.
 */
using System.Globalization;

namespace com.beltelor.LORVARELLib.Data.typeclasses {
    /// <summary>Text for display, culture-independent.</summary>
    public static class Str {
        public static string s(this string s) => s;
        public static string s(this int i) => i.ToString(CultureInfo.InvariantCulture);
        public static string s(this uint i) => i.ToString(CultureInfo.InvariantCulture);
    }
}
