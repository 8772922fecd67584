/*
 * Lists kinds of upload, download and info operations as one enum with implicit numeric values.
 */
using System.Windows.Forms;

namespace Navigator
{
    public enum SendReceiveType
    {
        /// <summary>
        /// Gets value zero; inserting or reordering members shifts every later member's number.
        /// </summary>
        UPLOAD,
        ZIPUPLOAD,
        DOWNLOAD_FILE_LIST,
        DOWNLOAD_FILE,
        DOWNLOAD_INBOX,
        DOWNLOAD_598,
        DOWNLOAD_ACK,
        ZIPINFODOWNLOAD,
        ZIPDOWNLOAD,    
        DOWNLOADCOUNT,
        TICKERINFO
    }
}
