namespace Telviren.AutoUpdater
{
    /// <summary>
    /// The update check of the program. No update server can be reached from this program, so a
    /// check downloads nothing and finds no update; Status says so.
    /// </summary>
    public static class AutoUpdater
    {
        private static volatile bool _checkIsReady;

        /// <summary>
        /// True once the check started by Start has finished.
        /// </summary>
        public static bool CheckIsReady
        {
            get { return _checkIsReady; }
        }

        /// <summary>
        /// Whether the last check found an update; always false.
        /// </summary>
        public static bool UpdateIsAvailable { get; private set; }

        /// <summary>
        /// What the last check did, for the user.
        /// </summary>
        public static string Status { get; private set; }

        /// <summary>
        /// Checks the update feed at <paramref name="appCastUrl"/>. Nothing is contacted or
        /// downloaded: the check ends at once with no update available.
        /// </summary>
        public static void Start(string appCastUrl, bool silent)
        {
            _checkIsReady = false;
            UpdateIsAvailable = false;
            Status = "No update server can be reached (" + appCastUrl + "); nothing was downloaded.";
            _checkIsReady = true;
        }
    }
}
