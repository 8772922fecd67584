using System;
using System.Collections;
using System.Text;

namespace Navigator.Common
{
    public static class STPConstants
    {
        /// <summary>
        /// Kind of a log entry.
        /// </summary>
        public enum LogMessageType
        {
            None,
            Information,
            Hierarchy,
            Error,
            SUCCESS,
            FAILURE
        }

        /// <summary>Message types that the portal keeps a folder of files for.</summary>
        public const string STR_IFN515 = "IFN515";
        public const string STR_IFN598 = "IFN598";
        public const string STR_IFN548 = "IFN548";
    }

    public static class Constants
    {
        public const string ExtensionXML = ".xml";
        public const char BackSlashChar = '\\';
        /// <summary>Column of the Signer's table that holds a file's path.</summary>
        public const string PathColumnName = "Path";
    }

    /// <summary>
    /// Plain texts of the uploader: the file patterns of UploadFolder, the values passed in place
    /// of a signature path, the query-string parameters of an upload request and the names its
    /// error log gives.
    /// </summary>
    public static class LanguageResource
    {
        public const string AllFileFormat = "*.csv";
        public const string AllUBLFileFormat = "*.xml";
        public const string AllUBLPlainFileFormat = "*.txt";
        public const string PlainTextFileFormat = ".txt";
        public const string FAILED = "Failed";
        public const string FULLPATH = "FullPath";
        public const string FILENAME = "FileName";
        public const string ZIP_EXT = ".zip";
        public const string ZIP_URL = "?EntityCode=";
        public const string ZIP_FNAME = "&FileName=";
        public const string ZIP_LEN = "&FileLength=";
        public const string ZIP_LICID = "&LicenseId=";
        public const string S_MODULENAME = "Navigator.FileUploader";
        public const string S_CLASSNAME = "FileUploader";
        public const string METHODNAME12 = "UploadFile";
        public const string METHODNAME13 = "MoveAndDeleteCsvFile";
    }

    public static class ExceptionMgr
    {
        /// <summary>
        /// The message and stack trace of an exception and of each inner exception.
        /// </summary>
        public static string GetExceptionMessage(Exception exception)
        {
            StringBuilder text = new StringBuilder();
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                text.AppendLine(current.Message);
                text.AppendLine(current.StackTrace);
            }
            return text.ToString();
        }
    }

    /// <summary>
    /// Source file of each file that the uploader writes, by file name. A missing key reads as
    /// null.
    /// </summary>
    public class CSVDetailHash
    {
        private static readonly CSVDetailHash instance = new CSVDetailHash();

        public static CSVDetailHash Instance
        {
            get { return instance; }
        }

        public Hashtable CSVDetailsHash { get; } = new Hashtable();
    }
}
