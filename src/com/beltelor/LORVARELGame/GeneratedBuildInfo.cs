namespace com.beltelor.LORVARELGame {
    /// <summary>
    /// Written by the build; names this product in tracking links.
    /// </summary>
    public static class GeneratedBuildInfo {
        public const string productShortName = "lorvarelcars";
    }
}
