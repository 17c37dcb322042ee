using com.beltelor.LORVARELLib.Filesystem;

namespace com.beltelor.LORVARELLib.Utilities {
    public static class BuildPaths {
        /// <summary>Editor folder for assets the build generates into Resources.</summary>
        public static readonly PathStr GENERATED_RESOURCES_DIR = PathStr.a("Assets/Generated/Resources");
    }
}
