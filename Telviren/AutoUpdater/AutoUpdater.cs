using System;
using System.Windows.Forms;
using System.Xml;

namespace Telviren.AutoUpdater
{
    /// <summary>
    /// The update check of the program: reads the update feed, an XML document whose item
    /// elements each name a version and the url to get it from, e.g.
    /// &lt;item&gt;&lt;version&gt;1.2.0.0&lt;/version&gt;&lt;url&gt;http://...&lt;/url&gt;&lt;/item&gt;.
    /// </summary>
    public static class AutoUpdater
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AutoUpdater));

        private static volatile bool _checkIsReady;

        /// <summary>
        /// True once the check started by Start has finished.
        /// </summary>
        public static bool CheckIsReady
        {
            get { return _checkIsReady; }
        }

        /// <summary>
        /// Whether the last check found a version newer than the program's.
        /// </summary>
        public static bool UpdateIsAvailable { get; private set; }

        /// <summary>
        /// What the last check found, for the user: the newer version and where to get it (the
        /// caller shows it on its window's thread).
        /// </summary>
        public static string Status { get; private set; }

        /// <summary>
        /// Checks the update feed at <paramref name="appCastUrl"/> for the newest version it names
        /// and compares it with the program's version. A feed that can't be read is no update.
        /// </summary>
        public static void Start(string appCastUrl, bool silent)
        {
            _checkIsReady = false;
            UpdateIsAvailable = false;
            Status = "No update available";
            try
            {
                var feed = new XmlDocument();
                feed.Load(appCastUrl);
                Version newest = new Version(Application.ProductVersion);
                foreach (XmlElement item in feed.SelectNodes("//item"))
                {
                    var version = new Version(item["version"].InnerText.Trim());
                    if (version > newest)
                    {
                        newest = version;
                        UpdateIsAvailable = true;
                        Status = "Version " + version + " is available at " + (item["url"] == null ? appCastUrl : item["url"].InnerText.Trim());
                    }
                }
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled) log.Debug("Update feed " + appCastUrl + " can't be read", e);
            }
            _checkIsReady = true;
        }
    }
}
