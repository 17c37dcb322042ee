namespace com.beltelor.LORVARELLib.Platform {
    public interface IPlatformPackageManager {
        bool hasAppInstalled(string bundleIdentifier);
    }

    public static class PlatformPackageManager {
        /// <summary>This platform cannot see other installed apps, so none count as installed.</summary>
        public static readonly IPlatformPackageManager packageManager = new NoneInstalled();

        sealed class NoneInstalled : IPlatformPackageManager {
            public bool hasAppInstalled(string bundleIdentifier) => false;
        }
    }
}
