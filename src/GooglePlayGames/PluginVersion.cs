namespace GooglePlayGames {
    /// <summary>
    /// Version numbers for the Google Play Games plugin.
    /// </summary>
    public class PluginVersion {
        /// <summary>
        /// Version code (integer) of the Google Play Games plugin.
        /// </summary>
        public const int VersionInt = 2320;

        /// <summary>
        /// Name of the Google Play Games plugin current version ("significant.minor.patch")
        /// </summary>
        public const string VersionString = "0.9.10";

        /// <summary>
        /// Minimum required version code of the Google Play Services Core application.
        /// </summary>
        public const long MinGmsCoreVersionCode = 6111000L;
    }
}
