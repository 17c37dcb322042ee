using System.IO;

namespace com.beltelor.LORVARELLib.Filesystem {
    /// <summary>A file system path; `/` appends a part.</summary>
    public readonly struct PathStr {
        readonly string path;

        PathStr(string path) { this.path = path; }

        public static PathStr a(string path) => new PathStr(path);

        public static PathStr operator /(PathStr p, string part) => new PathStr(Path.Combine(p.path, part));
        public static explicit operator string(PathStr p) => p.path;

        /// <summary>With forward slashes, as Unity takes paths.</summary>
        public string unityPath => path.Replace('\\', '/');

        public override string ToString() => path;
    }
}
