namespace com.beltelor.LORVARELLib.Extensions {
    public static class StringExts {
        /// <summary>With trim, a string of only white space counts as empty.</summary>
        public static bool isNullOrEmpty(this string s, bool trim) =>
            trim ? string.IsNullOrWhiteSpace(s) : string.IsNullOrEmpty(s);
        public static bool isTrimmable(this string s) => s.Trim() != s;
        public static string F(this string format, params object[] args) => string.Format(format, args);
    }
}
