using System.Collections.Generic;
using DataTypes;

namespace Navigator.Common
{
    /// <summary>
    /// Holder of the licence that the portal operator issues: the entity, the user, the subscribed
    /// functions, the licensed senders, the portal addresses and the timers. The licence is not
    /// part of this program and nothing here loads it, so every property keeps its empty default
    /// and every subscription check refuses.
    /// </summary>
    public class LicenseConstants
    {
        private static readonly LicenseConstants instance = new LicenseConstants();

        public static LicenseConstants Instance
        {
            get { return instance; }
        }

        private LicenseConstants()
        {
            EntityCode = string.Empty;
            EntityId = string.Empty;
            UserId = string.Empty;
            UploadPortalURL = string.Empty;
            ZipUploadPortalURL = string.Empty;
            DownloadPortalURL = string.Empty;
            InboxDownloadPortalURL = string.Empty;
            CSVDownloadPortalURL = string.Empty;
            TickerInfoURL = string.Empty;
            SenderInfo = new List<string>();
        }

        #region Public Properties
        public string EntityCode { get; set; }
        public string EntityId { get; set; }
        public ENTITYTYPE EntityType { get; set; }
        public int ParentId { get; set; }
        public string UserId { get; set; }
        public NavigatorFunctionality SubscribedFunctionality { get; set; }
        /// <summary>Sender codes that may be signed and uploaded.</summary>
        public List<string> SenderInfo { get; set; }
        public string UploadPortalURL { get; set; }
        public string ZipUploadPortalURL { get; set; }
        public string DownloadPortalURL { get; set; }
        public string InboxDownloadPortalURL { get; set; }
        public string CSVDownloadPortalURL { get; set; }
        public string TickerInfoURL { get; set; }
        /// <summary>Milliseconds between upload passes, and the pause before every send.</summary>
        public int UploadTimer { get; set; }
        /// <summary>Milliseconds between download passes, and the pause before every request.</summary>
        public int DownloadTimer { get; set; }
        /// <summary>Largest CSV that is uploaded, in MB.</summary>
        public long MaxFileSize { get; set; }
        #endregion //Public Properties
    }
}
