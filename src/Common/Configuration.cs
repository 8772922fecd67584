using System;
using System.Collections.Specialized;
using System.IO;

namespace Navigator.Common
{
    /// <summary>
    /// The user's settings, read once from the program's appSettings (Navigator.exe.config). A
    /// relative folder is taken beside the program. The properties are settable so that a caller
    /// can change a setting for the running program.
    /// </summary>
    public class Configuration
    {
        private static readonly Configuration instance = new Configuration();

        public static Configuration Instance
        {
            get { return instance; }
        }

        private Configuration()
        {
            NameValueCollection settings = System.Configuration.ConfigurationManager.AppSettings;

            UploadFolder = Folder(settings["UploadFolder"]);
            UploadHistoryFolder = Folder(settings["UploadHistoryFolder"]);
            SplitFolder = Folder(settings["SplitFolder"]);
            DownloadFolder = Folder(settings["DownloadFolder"]);
            SerialNo = settings["SerialNo"] ?? string.Empty;
            InboxDateTicks = Number(settings["InboxDateTicks"]);
            AutoMode = Flag(settings["AutoMode"]);
            DownloadInbox = Flag(settings["DownloadInbox"]);
            DownloadCSV = Flag(settings["DownloadCSV"]);
            ZipUpload = Flag(settings["ZipUpload"]);
            SplitMessage = (int)Number(settings["SplitMessage"]);
            NoOfFileIDs = (int)Number(settings["NoOfFileIDs"]);
            ConnectivityStatusDelay = (int)Number(settings["ConnectivityStatusDelay"]);
            IsProxyEnabled = Flag(settings["IsProxyEnabled"]);
            ProxyType = settings["ProxyType"] ?? string.Empty;
            ProxyName = settings["ProxyName"] ?? string.Empty;
            Port = (int)Number(settings["Port"]);
            ProxyCredentials = Flag(settings["ProxyCredentials"]);
            ProxyUserName = settings["ProxyUserName"] ?? string.Empty;
            ProxyPassword = settings["ProxyPassword"] ?? string.Empty;
        }

        private static string Folder(string value)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value ?? string.Empty);
        }

        private static bool Flag(string value)
        {
            bool result;
            return bool.TryParse(value, out result) && result;
        }

        private static long Number(string value)
        {
            long result;
            return long.TryParse(value, out result) ? result : 0;
        }

        #region Public Properties
        public string UploadFolder { get; set; }
        public string UploadHistoryFolder { get; set; }
        public string SplitFolder { get; set; }
        public string DownloadFolder { get; set; }
        /// <summary>Serial number of the signing token.</summary>
        public string SerialNo { get; set; }
        /// <summary>Ticks of the last synchronisation; the portal lists files from then on.</summary>
        public long InboxDateTicks { get; set; }
        public bool AutoMode { get; set; }
        public bool DownloadInbox { get; set; }
        public bool DownloadCSV { get; set; }
        public bool ZipUpload { get; set; }
        /// <summary>Messages a signed file holds at most when the Signer splits.</summary>
        public int SplitMessage { get; set; }
        /// <summary>Characters of file ids sent in one status update.</summary>
        public int NoOfFileIDs { get; set; }
        /// <summary>Minutes between two checks of the portal.</summary>
        public int ConnectivityStatusDelay { get; set; }
        public bool IsProxyEnabled { get; set; }
        public string ProxyType { get; set; }
        public string ProxyName { get; set; }
        public int Port { get; set; }
        public bool ProxyCredentials { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
        #endregion //Public Properties
    }
}
