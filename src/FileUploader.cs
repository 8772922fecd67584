/*
 * Runs upload passes over a configured folder as a Handler whose ProcessObject does the work. Each
 * licensed pass first lets SplitFiles convert header files within SplitFolder and split rule files
 * from it into UploadFolder. It then lists UploadFolder, sorts the list and routes each file:
 * oversized or malformed files are moved under UploadHistoryFolder, while valid ones are checked
 * for a signature, optionally zipped and sent through UploadFile. IsValidCSVFile leaves the
 * header's message type in strFileMessageType for UploadFile to put in the request. retryCount is
 * reset per file and raised by UploadFile's recursive retries, and CSVDetailHash links generated
 * file names to their source files.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Data.OleDb;
using DataTypes;
using Navigator.Common;
using Common;
using LogMessageType = Navigator.Common.STPConstants.LogMessageType;

namespace Navigator
{
    /// <summary>
    /// FileUploader class (derived from Handler class implemented in Interfaces component)
    /// </summary>
    public class FileUploader : Handler
    {

        /// <summary>
        /// Message type of the file being uploaded.
        /// </summary>
        string strFileMessageType;

        /// <summary>
        /// Retry Count.
        /// </summary>
        int retryCount;

        #region ILogic override methods

        /// <summary>
        /// Sets TimerInterval from the licensed upload timer before calling base.Initialize, so the
        /// value is already in place when the base setup runs. UploadFile also sleeps for this same
        /// UploadTimer value before every send.
        /// </summary>
        public override void Initialize()
        {
            TimerInterval = LicenseConstants.Instance.UploadTimer;
            base.Initialize();
        }

        /// <summary>
        /// Adds nothing of its own; starting is left entirely to the Handler base class.
        /// </summary>
        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Runs one upload pass. It returns true in three cases: the upload license flag is
        /// missing, the pass finishes, or a ThreadAbortException occurs. A finished pass returns
        /// true even if single files were rejected or failed to upload. It returns false only when
        /// another exception escapes the pass, which also skips the remaining files of that pass.
        /// Files are handled one after another on the calling thread, and each upload blocks for
        /// its sleeps and retries.
        /// </summary>
        protected override bool ProcessObject()
        {

            // The compressor is made for each zipped file below.
            XCeedCompressor compressor = null;

            string strSignFilePath;
            LogsMessage logMessage;

            // Everything in the pass runs inside this try. A ThreadAbortException ends the pass
            // with true, and any other exception is logged through WriteErrorLog and ends it with
            // false. The finally block disposes a compressor left over from an interrupted zip
            // step.
            try
            {
                // Verify license subscription for Upload Splitted files.
                if ((LicenseConstants.Instance.SubscribedFunctionality & NavigatorFunctionality.UploadSplittedFiles) ==
                                             NavigatorFunctionality.UploadSplittedFiles)
                {
                    #region Split File

                    // Split large files.
                    SplitFiles();

                    #endregion Split File

                    #region Zip File

                    // SplitFiles catches its own exceptions, so a split failure never stops this
                    // upload pass. Its output paths are built under UploadFolder and the listing
                    // below runs afterwards, so split results can be uploaded in the same pass.
                    // strSignFilePath is reset only here, once per pass; each CSV reassigns it
                    // below.
                    strSignFilePath = string.Empty;

                    // Get the files from configured folder
                    string[] strSplitEntites = Directory.GetFiles(Configuration.Instance.UploadFolder, LanguageResource.AllFileFormat);
                    string[] strSplitInvoices = Directory.GetFiles(Configuration.Instance.UploadFolder, LanguageResource.AllUBLFileFormat);
                    string[] strSplitSingleInvoices = Directory.GetFiles(Configuration.Instance.UploadFolder, LanguageResource.AllUBLPlainFileFormat);
                    // The merged array is sized to hold all three lists. For example, 2, 3 and 1
                    // matches give length 6, with the second list copied at offset 2 and the third
                    // at offset 5. Array.Sort then orders all six by full path with the default
                    // string comparer, not by the list they came from.
                    string[] strSplitFiles = new string[strSplitEntites.Length + strSplitInvoices.Length + strSplitSingleInvoices.Length];
                    strSplitEntites.CopyTo(strSplitFiles, 0);
                    strSplitInvoices.CopyTo(strSplitFiles, strSplitEntites.Length);
                    strSplitSingleInvoices.CopyTo(strSplitFiles, strSplitEntites.Length + strSplitInvoices.Length);

                    // Sort the files
                    Array.Sort(strSplitFiles);

                    // Looping and process mutiple files
                    foreach (string strFile in strSplitFiles)
                    {
                        // Retry Count
                        retryCount = 0;

                        // check the file is txt and only 2 Mb or not
                        if (strFile.EndsWith(LanguageResource.PlainTextFileFormat, StringComparison.OrdinalIgnoreCase))
                        {
                            // 2097152 bytes is 2 × 1024 × 1024. Only text files strictly larger
                            // than this are set aside, so a file of exactly 2097152 bytes is
                            // uploaded. The same fixed limit is applied to the zip archives built
                            // further down.
                            if (Navigator.Common.GenericFunctions.GetFileSize(strFile) > 2097152)
                            {
                                // The FAILURE entry records the rejection before the move; the
                                // same LogsMessage instance is then reused for the SUCCESS entry
                                // about the move.
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(4102) + strFile;
                                logMessage.LogMessageType = LogMessageType.FAILURE;
                                WriteToLog(logMessage);

                                // The destination is a folder path built from UploadHistoryFolder,
                                // resource text and DateTime.Now formatted with a resource
                                // pattern, so it is computed at the moment of rejection. MoveFile
                                // takes the destination folder, the source path and the file name
                                // to use there.
                                string successZipFile = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(4186) +
                                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(4192)) + ResourceStrings.ResourceStrings.TBvpeCfHS(4212);
                                // Move the file  
                                GenericFunctions.MoveFile(successZipFile, strFile, GenericFunctions.GetFileName(strFile));

                                // Write log and continue
                                logMessage.DisplayMessage = strFile + ResourceStrings.ResourceStrings.TBvpeCfHS(4242) + successZipFile +
                                                            ResourceStrings.ResourceStrings.TBvpeCfHS(4320);
                                // The move itself is reported with the SUCCESS type; the FAILURE
                                // entry written just before carries the rejection.
                                logMessage.LogMessageType = LogMessageType.SUCCESS;
                                WriteToLog(logMessage);
                            }
                            else
                            {
                                // Plain text files never pass through IsValidCSVFile, so
                                // strFileMessageType is set here. Otherwise it would still hold
                                // the type of the previous CSV.
                                strFileMessageType = LanguageResource.FAILED;
                                // LanguageResource.FULLPATH is passed where a signature path would
                                // go. UploadFile compares that argument with a resource value to
                                // pick between its signed request and its single-file request.
                                // MoveAndDeleteCsvFile makes the same kind of comparison to choose
                                // between copying and moving.
                                UploadFile(strFile, LanguageResource.FULLPATH);
                            }
                        }
                        else if (File.Exists(strFile))
                        {
                            // The whole file is read, trimmed and split on "~" with empty parts
                            // dropped, so "a~b~~c~" gives three parts. This read comes before the
                            // 60 MiB check inside IsValidCSVFile, so the complete file is loaded
                            // whatever its size.
                            string[] strRules = GenericFunctions.ReadFileData(strFile).Trim().Split(new string[] { "~" }, StringSplitOptions.RemoveEmptyEntries);
                            // More than 50 parts sends the file to the history area without any
                            // header validation. A file with exactly 50 parts still goes on to
                            // IsValidCSVFile.
                            if (strRules.Length > 50)
                            {
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(4368) + strFile;
                                logMessage.LogMessageType = LogMessageType.FAILURE;
                                WriteToLog(logMessage);

                                string successZipFile = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(4564) +
                                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(4570)) + ResourceStrings.ResourceStrings.TBvpeCfHS(4590);
                                // Move the file  
                                GenericFunctions.MoveFile(successZipFile, strFile, GenericFunctions.GetFileName(strFile));

                                // Write log and continue
                                logMessage.DisplayMessage = strFile + ResourceStrings.ResourceStrings.TBvpeCfHS(4620) + successZipFile +
                                                            ResourceStrings.ResourceStrings.TBvpeCfHS(4698);
                                logMessage.LogMessageType = LogMessageType.SUCCESS;
                                WriteToLog(logMessage);
                            }
                            else if (IsValidCSVFile(strFile))
                            {
                                if (strFile != null && strFile != string.Empty)
                                {
                                    // GetSignFilePath returns the signature path only when the
                                    // signature exists or was created and then verified. Any
                                    // failure yields an empty string, which sends the CSV to the
                                    // branch that moves it into history without uploading.
                                    strSignFilePath = GetSignFilePath(strFile);
                                }

                                // GetFiles never yields an empty path, so strSignFilePath is set
                                // for each CSV just above. An empty value here therefore means
                                // this file's own signature step failed, not an earlier file's.
                                if (strSignFilePath != null && strSignFilePath != string.Empty)
                                {
                                    // With ZipUpload on, the CSV and its signature are zipped and
                                    // the archive is checked against the fixed 2 MiB limit. With
                                    // it off, the CSV is checked against the licensed MaxFileSize
                                    // and sent with its signature as two separate files.
                                    if (Configuration.Instance.ZipUpload == true)
                                    {
                                        string strZipFilePath = string.Empty;
                                        string strZipFileName = string.Empty;
                                        // A new compressor is made per CSV. It is disposed and set
                                        // to null once the zip step ends, so the finally block of
                                        // this method disposes it only when an exception left the
                                        // step early.
                                        compressor = new XCeedCompressor();

                                        // The working folder sits in UploadFolder and is named
                                        // after the CSV without its extension, joined by a
                                        // resource separator. The archive name is that folder path
                                        // plus ZIP_EXT, so the zip is created beside the folder,
                                        // not inside it, and the folder cleanup below leaves it
                                        // alone.
                                        strZipFilePath = Configuration.Instance.UploadFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(4718) +
                                                Path.GetFileNameWithoutExtension(strFile);    //New folder

                                        // Copy the file and its signature into the folder
                                        MoveAndDeleteCsvFile(strZipFilePath, strFile, strSignFilePath, false);

                                        //Adding files to the process
                                        compressor.AddFilesToProcess(strZipFilePath + ResourceStrings.ResourceStrings.TBvpeCfHS(4724) + Path.GetFileName(strFile));
                                        // Both entries point into the working folder, where
                                        // MoveAndDeleteCsvFile has just written the copies, not to
                                        // the originals in UploadFolder.
                                        compressor.AddFilesToProcess(strZipFilePath + ResourceStrings.ResourceStrings.TBvpeCfHS(4730) + Path.GetFileName(strSignFilePath));
                                        strZipFileName = strZipFilePath + LanguageResource.ZIP_EXT;
                                        compressor.ZipFileName = strZipFileName;

                                        compressor.PreservePath = false;
                                        compressor.Zip();
                                        logMessage = new LogsMessage();
                                        // The size check and the upload below both work on the
                                        // archive file this Zip call writes at strZipFileName.
                                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(4748) + strZipFileName;
                                        logMessage.LogMessageType = LogMessageType.SUCCESS;
                                        WriteToLog(logMessage);
                                        // An archive larger than 2097152 bytes is moved to history
                                        // instead of being uploaded. At or below that size it is
                                        // sent through UploadFile, which moves it on success or
                                        // after the final failure.
                                        if (GenericFunctions.GetFileSize(strZipFileName) > 2097152)
                                        {
                                            logMessage = new LogsMessage();
                                            logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(4814) + strZipFileName;
                                            logMessage.LogMessageType = LogMessageType.FAILURE;
                                            WriteToLog(logMessage);

                                            string successZipFile = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(4898) +
                                                                    DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(4904)) + ResourceStrings.ResourceStrings.TBvpeCfHS(4924);
                                            // Move the file
                                            GenericFunctions.MoveFile(successZipFile, strZipFileName, GenericFunctions.GetFileName(strZipFileName));

                                            // Write log and continue
                                            logMessage = new LogsMessage();
                                            logMessage.DisplayMessage = strZipFileName + ResourceStrings.ResourceStrings.TBvpeCfHS(4954) + successZipFile +
                                                                        ResourceStrings.ResourceStrings.TBvpeCfHS(5032);
                                            logMessage.LogMessageType = LogMessageType.SUCCESS;
                                            WriteToLog(logMessage);
                                        }
                                        else
                                        {
                                            // LanguageResource.FILENAME takes the place of a
                                            // signature path, since the signature file was added
                                            // into the archive. retryCount was already reset to
                                            // zero for this file at the top of the loop.
                                            UploadFile(strZipFileName, LanguageResource.FILENAME);
                                        }

                                        //Delete temprory folder
                                        if (Directory.Exists(strZipFilePath))
                                        {
                                            // Cleanup runs whether the archive was uploaded or
                                            // rejected. The files are deleted one by one first
                                            // because Directory.Delete without the recursive flag
                                            // throws on a folder that is not empty. Any exception
                                            // here reaches the outer catch and ends the pass with
                                            // false.
                                            string[] strDumpFiles = Directory.GetFiles(strZipFilePath);
                                            foreach (string strDumpFile in strDumpFiles)
                                            {
                                                File.Delete(strDumpFile);
                                            }
                                            Directory.Delete(strZipFilePath);
                                        }
                                        if (compressor != null)
                                        {
                                            compressor.Dispose();
                                        }
                                        compressor = null;
                                    }
                                    else if (GenericFunctions.GetFileSize(strFile) > (LicenseConstants.Instance.MaxFileSize * 1048576))
                                    {
                                        logMessage = new LogsMessage();
                                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(5062) + strFile;
                                        logMessage.LogMessageType = LogMessageType.FAILURE;
                                        WriteToLog(logMessage);

                                        string successZipFile = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(5146) +
                                                                DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(5152)) + ResourceStrings.ResourceStrings.TBvpeCfHS(5172);
                                        // Move the file  
                                        GenericFunctions.MoveFile(successZipFile, strFile, GenericFunctions.GetFileName(strFile));

                                        // Write log and continue
                                        logMessage = new LogsMessage();
                                        logMessage.DisplayMessage = strFile + ResourceStrings.ResourceStrings.TBvpeCfHS(5202) + successZipFile +
                                                                    ResourceStrings.ResourceStrings.TBvpeCfHS(5280);
                                        logMessage.LogMessageType = LogMessageType.SUCCESS;
                                        WriteToLog(logMessage);

                                        // Move the signature file as well
                                        string strSignFile = string.Empty;
                                        // The signature name is rebuilt from the first two
                                        // dot-separated parts of the CSV name, rooted in
                                        // UploadFolder. "inv.csv" gives "inv", a resource
                                        // separator and "csv", and "a.b.csv" uses only "a" and
                                        // "b". A name without a dot leaves strSignFile empty, and
                                        // File.Exists returns false for an empty path, so nothing
                                        // more is moved.
                                        string[] strNameParts = GenericFunctions.GetFileName(strFile).Split(new char[] { '.' });
                                        if (strNameParts.Length > 1)
                                        {
                                            strSignFile = string.Concat(new string[] { Configuration.Instance.UploadFolder,
                                                ResourceStrings.ResourceStrings.TBvpeCfHS(5300), strNameParts[0],
                                                ResourceStrings.ResourceStrings.TBvpeCfHS(5306), strNameParts[1] });
                                        }
                                        if (File.Exists(strSignFile))
                                        {
                                            GenericFunctions.MoveFile(successZipFile, strSignFile, GenericFunctions.GetFileName(strSignFile));
                                            logMessage = new LogsMessage();
                                            logMessage.DisplayMessage = strSignFile + ResourceStrings.ResourceStrings.TBvpeCfHS(5332) + successZipFile +
                                                                        ResourceStrings.ResourceStrings.TBvpeCfHS(5410);
                                            logMessage.LogMessageType = LogMessageType.SUCCESS;
                                            WriteToLog(logMessage);
                                        }
                                    }
                                    else
                                    {
                                        // Sends the CSV together with its verified signature file.
                                        // UploadFile reads both files into the request and moves
                                        // both once the upload ends.
                                        UploadFile(strFile, strSignFilePath);
                                    }
                                }
                                else
                                {
                                    // Without a usable signature the CSV is moved to history and
                                    // never uploaded. A signature file that exists beside it but
                                    // failed verification is left in UploadFolder.
                                    string failurePath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(5430) +
                                                         DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(5436)) + ResourceStrings.ResourceStrings.TBvpeCfHS(5456);
                                    GenericFunctions.MoveFile(failurePath, strFile, GenericFunctions.GetFileName(strFile));

                                    logMessage = new LogsMessage();
                                    logMessage.DisplayMessage = strFile + ResourceStrings.ResourceStrings.TBvpeCfHS(5486) + failurePath +
                                                                ResourceStrings.ResourceStrings.TBvpeCfHS(5564);
                                    logMessage.LogMessageType = LogMessageType.SUCCESS;
                                    WriteToLog(logMessage);
                                }
                            }
                            else
                            {
                                // IsValidCSVFile logs the reason for most rejections, though an
                                // empty file is refused without any entry. Here the failure folder
                                // is created if absent and the file moved under its original name.
                                string failurePath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(5584) +
                                                     DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(5590)) + ResourceStrings.ResourceStrings.TBvpeCfHS(5610);
                                if (!Directory.Exists(failurePath))
                                {
                                    Directory.CreateDirectory(failurePath);
                                }
                                GenericFunctions.MoveFile(failurePath, strFile, GenericFunctions.GetFileName(strFile));

                                // Write log and continue
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = strFile + ResourceStrings.ResourceStrings.TBvpeCfHS(5640) + failurePath +
                                                            ResourceStrings.ResourceStrings.TBvpeCfHS(5718);
                                logMessage.LogMessageType = LogMessageType.SUCCESS;
                                WriteToLog(logMessage);
                            }
                        }
                    }

                    #endregion

                    // Reached after every listed file has been handled or set aside; per-file
                    // rejections and upload failures do not change this result.
                    return true;
                }

                // Without the UploadSplittedFiles flag nothing is split, listed or uploaded. One
                // FAILURE entry is written for each such pass, and the pass still returns true.
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(5738);
                logMessage.LogMessageType = LogMessageType.FAILURE;
                WriteToLog(logMessage);
                return true;
            }
            catch (ThreadAbortException)
            {
                // A thread abort is not logged; the pass reports true.
                return true;
            }
            catch (Exception ex)
            {
                // Other exceptions get a full error entry: the text from ExceptionMgr, a timestamp
                // formatted with a resource pattern, and module, class and method names taken from
                // resources.
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(5808);
                logMessage.LogMessageType = LogMessageType.FAILURE;
                logMessage.Exception = ExceptionMgr.GetExceptionMessage(ex);
                logMessage.ExceptionTime = DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(5968));
                logMessage.ModuleName = ResourceStrings.ResourceStrings.TBvpeCfHS(6014);
                logMessage.ClassName = ResourceStrings.ResourceStrings.TBvpeCfHS(6036);
                logMessage.MethodName = ResourceStrings.ResourceStrings.TBvpeCfHS(6070);
                WriteErrorLog(logMessage);
                // False is returned only from here. Files not yet reached in this pass remain in
                // UploadFolder.
                return false;
            }
            finally
            {
                // Disposes the compressor of a zip step that threw; a finished step disposed its own.
                if (compressor != null)
                {
                    compressor.Dispose();
                }
            }
        }

        // Validate CSV Header
        private bool IsValidCSVFile(string CSVPath)
        {
            // Accepts a file only when four conditions hold. It must be at most 60 MiB, and its
            // first line must hold the header marker with at least three "}"-separated parts. The
            // first header's type must suit the licensed entity type, and every sender read must
            // pass GenericFunctions.IsValidSender. Every header line is collected, but only the
            // first one's type is checked. As a side effect the method clears strFileMessageType
            // and sets it from each header line, so the last header read wins; UploadFile reads
            // that field afterwards.
            List<string> strCSVTypes;
            List<string> strCSVSenders;
            List<string> strCSVReceivers;
            LogsMessage logMessage;
            string strLine;
            string[] strArrCSV;
            bool isValidCSV = false;

            strCSVTypes = new List<string>();
            strCSVSenders = new List<string>();
            strCSVReceivers = new List<string>();

            // Reject files that are too large
            if (GenericFunctions.GetFileSize(CSVPath) > 62914560)
            {
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6104) + CSVPath;
                logMessage.LogMessageType = LogMessageType.FAILURE;
                WriteToLog(logMessage);
                return false;
            }

            // OpenText is outside the try, so a failure to open goes to the caller. In
            // ProcessObject its catch ends the pass, and in SplitFiles its catch ends the split
            // step.
            StreamReader sr = File.OpenText(CSVPath);
            try
            {
                // Read line by line instead of In-Memory
                strFileMessageType = string.Empty;

                // Loop until end of stream reached
                while (sr.EndOfStream != true)
                {
                    // ReadLine
                    strLine = sr.ReadLine().Trim();

                    if (strLine.Contains(ResourceStrings.ResourceStrings.TBvpeCfHS(6188)))
                    {
                        // RemoveEmptyEntries drops empty fields, so later fields shift left:
                        // "A}}B}C" gives ["A","B","C"]. A header with fewer than three parts, such
                        // as "A}B", refuses the file like a missing header.
                        strArrCSV = strLine.Split(new char[] { '}' }, StringSplitOptions.RemoveEmptyEntries);
                        // A marker line with too few parts is reported with the same resource
                        // message as a missing header.
                        if (strArrCSV.Length < 3)
                        {
                            logMessage = new LogsMessage();
                            logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6518) + CSVPath;
                            logMessage.LogMessageType = LogMessageType.FAILURE;
                            WriteToLog(logMessage);
                            return false;
                        }
                        // GetMessageType derives the type from the first part. The cleaned first,
                        // second and third parts go into the three lists, whose first entries
                        // therefore always come from the first header line.
                        strFileMessageType = GenericFunctions.GetMessageType(strArrCSV[0]);
                        strCSVTypes.Add(GenericFunctions.RemoveSpecialChar(strArrCSV[0]));
                        strCSVSenders.Add(GenericFunctions.RemoveSpecialChar(strArrCSV[1]));
                        strCSVReceivers.Add(GenericFunctions.RemoveSpecialChar(strArrCSV[2]));

                        // The licensed entity type decides which word the first header's type must
                        // contain, compared case-sensitively by string.Contains.
                        // TransmitEntityServer needs "Entity", TransmitInvoiceCreditNoteServer
                        // needs "Invoice", and TransmitEntityInvoiceCreditNoteServer needs
                        // "CreditNote". Any other entity type skips this check. Because
                        // strCSVTypes[0] is the first header, later headers are never
                        // type-checked.
                        if (LicenseConstants.Instance.EntityType == ENTITYTYPE.TransmitEntityServer)
                        {
                            if (!strCSVTypes[0].Contains(MessageType.Entity.ToString()))
                            {
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6200) + CSVPath;
                                logMessage.LogMessageType = LogMessageType.FAILURE;
                                WriteToLog(logMessage);
                                return false;
                            }
                        }
                        else if (LicenseConstants.Instance.EntityType == ENTITYTYPE.TransmitInvoiceCreditNoteServer)
                        {
                            if (!strCSVTypes[0].Contains(MessageType.Invoice.ToString()))
                            {
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6306) + CSVPath;
                                logMessage.LogMessageType = LogMessageType.FAILURE;
                                WriteToLog(logMessage);
                                return false;
                            }
                        }
                        else if (LicenseConstants.Instance.EntityType == ENTITYTYPE.TransmitEntityInvoiceCreditNoteServer)
                        {
                            if (!strCSVTypes[0].Contains(MessageType.CreditNote.ToString()))
                            {
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6412) + CSVPath;
                                logMessage.LogMessageType = LogMessageType.FAILURE;
                                WriteToLog(logMessage);
                                return false;
                            }
                        }
                    }

                    // This test runs after every line, the first one included, so the header
                    // marker must be on the very first line read. A leading blank line, or any
                    // other text there, leaves strFileMessageType empty and rejects the file.
                    if (strFileMessageType.Equals(string.Empty))
                    {
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6518) + CSVPath;
                        logMessage.LogMessageType = LogMessageType.FAILURE;
                        WriteToLog(logMessage);
                        return false;
                    }
                }
            }
            finally
            {
                //Close the READER
                if (sr != null)
                {
                    // Disposing in the finally closes the reader on every return from inside the
                    // loop as well as on normal completion.
                    sr.Dispose();
                }
            }

            // Break immediately if invalid sender.
            foreach (string strSender in strCSVSenders)
            {
                // isValidCSV stays true only when every sender passes, and the loop stops at the
                // first invalid one. For senders [valid, invalid, valid] the result is false and
                // the third is never checked. With no header lines, which happens only for an
                // empty file, the list is empty and the method returns false.
                if (GenericFunctions.IsValidSender(strSender))
                {
                    isValidCSV = true;
                }
                else
                {
                    logMessage = new LogsMessage();
                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6570) + CSVPath;
                    logMessage.LogMessageType = LogMessageType.FAILURE;
                    WriteToLog(logMessage);
                    isValidCSV = false;
                    break;
                }
            }

            return isValidCSV;
        }

        // Split large files placed in the split folder
        private void SplitFiles()
        {
            // Prepares files for upload in two steps. With the SplitFiles license flag, each
            // header file in SplitFolder is checked with Convertor.IsValidCSVHeader, converted
            // with Convertor.CreateFile into a new file in SplitFolder, recorded in CSVDetailHash
            // and archived. Then, whether or not that flag is set, each rule file in SplitFolder
            // that passes IsValidCSVFile is split per version into files in UploadFolder and
            // archived. Any exception ends the whole method, leaving unreached files in
            // SplitFolder, while ProcessObject carries on regardless.
            LogsMessage logMessage;

            try
            {
                if ((LicenseConstants.Instance.SubscribedFunctionality & NavigatorFunctionality.SplitFiles) ==
                                             NavigatorFunctionality.SplitFiles)
                {
                    string[] strHeaderFiles = Directory.GetFiles(Configuration.Instance.SplitFolder, ResourceStrings.ResourceStrings.TBvpeCfHS(6656));
                    if (strHeaderFiles.Length != 0)
                    {
                        for (int i = 0; i < strHeaderFiles.Length; i++)
                        {
                            string strMessageType;
                            // Only TransmitEntityServer converts header files as Entity. Every
                            // other licensed entity type converts them as Invoice, including the
                            // one IsValidCSVFile checks for CreditNote.
                            if (LicenseConstants.Instance.EntityType == ENTITYTYPE.TransmitEntityServer)
                            {
                                strMessageType = MessageType.Entity.ToString();
                            }
                            else
                            {
                                strMessageType = MessageType.Invoice.ToString();
                            }

                            string strData = GenericFunctions.ReadFileData(strHeaderFiles[i]);
                            bool isValidCSV = false;
                            // The return value of IsValidCSVHeader decides whether the file is
                            // converted at all. The flag it sets through ref is not tested here
                            // but handed on to CreateFile.
                            if (Convertor.IsValidCSVHeader(strData, strMessageType, ref isValidCSV))
                            {
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6670) + strHeaderFiles[i] +
                                                            ResourceStrings.ResourceStrings.TBvpeCfHS(6714);
                                logMessage.LogMessageType = LogMessageType.SUCCESS;
                                WriteToLog(logMessage);

                                string strValidXml = Convertor.CreateFile(strData, strMessageType, isValidCSV);
                                // CreateFile's result counts as converted data only when it is
                                // non-empty and lacks a resource marker text. Otherwise the else
                                // branch logs any non-empty result as the converter's message,
                                // followed by the file path.
                                if (strValidXml != "" && !strValidXml.Contains(ResourceStrings.ResourceStrings.TBvpeCfHS(6746)))
                                {
                                    // The base name is the part before the first dot, so
                                    // "batch.v2.csv" gives "batch". The new file goes into
                                    // SplitFolder under that name plus two formatted DateTime.Now
                                    // values. CSVDetailHash maps its file name to the full path of
                                    // the header file it came from; UploadFile and the rule
                                    // splitting below consult the same table by file name.
                                    string strfileName = GenericFunctions.GetFileName(strHeaderFiles[i]).Split(new char[] { '.' })[0];

                                    // Create file for the converted data.
                                    string strFilePath = string.Concat(new string[] {
                                        Configuration.Instance.SplitFolder,
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(6830),
                                        strfileName,
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(6836),
                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(6842)),
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(6862),
                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(6868)),
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(6890) });

                                    // Lookup table
                                    CSVDetailHash.Instance.CSVDetailsHash.Add(Path.GetFileName(strFilePath), strHeaderFiles[i]);

                                    // Create File stream
                                    StreamWriter strw = File.CreateText(strFilePath);

                                    // Remove empty lines
                                    strValidXml = GenericFunctions.RemoveBlankEntries(strValidXml);
                                    // Blank entries are removed before empty sequences, and only
                                    // the cleaned text is written; the writer is closed right
                                    // after the single Write.
                                    strValidXml = GenericFunctions.RemoveEmptySequence(strValidXml);

                                    // write to file
                                    strw.Write(strValidXml);

                                    // close file
                                    strw.Close();

                                    // Write log
                                    logMessage = new LogsMessage();
                                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(6902) + strHeaderFiles[i] +
                                                                ResourceStrings.ResourceStrings.TBvpeCfHS(6924) + strFilePath;
                                    logMessage.LogMessageType = LogMessageType.SUCCESS;
                                    WriteToLog(logMessage);

                                    // Moving file to history.
                                    string strArchivPath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(7000) +
                                                           DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7006)) + ResourceStrings.ResourceStrings.TBvpeCfHS(7026);

                                    // check folder is exist or not
                                    if (!Directory.Exists(strArchivPath))
                                    {
                                        Directory.CreateDirectory(strArchivPath);
                                    }

                                    // The archived copy keeps the base name and the original
                                    // extension, with two DateTime.Now values formatted by
                                    // resource patterns between them. Each DateTime.Now call reads
                                    // the clock separately, so the two parts can come from
                                    // slightly different instants.
                                    string strArchivName = string.Concat(new string[] {
                                        strfileName,
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(7050),
                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7056)),
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(7076),
                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7082)),
                                        Path.GetExtension(strHeaderFiles[i]) });
                                    // Moving the header file out of SplitFolder here keeps it from
                                    // being converted again on a later pass.
                                    GenericFunctions.MoveFile(strArchivPath, strHeaderFiles[i], strArchivName);

                                    //Write log and continue
                                    logMessage = new LogsMessage();
                                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(7104) + strHeaderFiles[i] +
                                                                ResourceStrings.ResourceStrings.TBvpeCfHS(7126) + strArchivPath;
                                    logMessage.LogMessageType = LogMessageType.SUCCESS;
                                    WriteToLog(logMessage);
                                }
                                else
                                {
                                    if (strValidXml != "")
                                    {
                                        logMessage = new LogsMessage();
                                        logMessage.DisplayMessage = strValidXml + strHeaderFiles[i];
                                        logMessage.LogMessageType = LogMessageType.FAILURE;
                                        WriteToLog(logMessage);
                                    }

                                    logMessage = new LogsMessage();
                                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(7164) + strHeaderFiles[i] +
                                                                ResourceStrings.ResourceStrings.TBvpeCfHS(7234);
                                    logMessage.LogMessageType = LogMessageType.FAILURE;
                                    WriteToLog(logMessage);

                                    // On a failed conversion the header file goes into a failure
                                    // folder, created if absent, under a name with the same two
                                    // timestamp parts as the archive branch.
                                    string failurePath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(7264) +
                                                         DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7270)) + ResourceStrings.ResourceStrings.TBvpeCfHS(7290);
                                    if (!Directory.Exists(failurePath))
                                    {
                                        Directory.CreateDirectory(failurePath);
                                    }

                                    string failureName = string.Concat(new string[] {
                                        Path.GetFileNameWithoutExtension(strHeaderFiles[i]),
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(7320),
                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7326)),
                                        ResourceStrings.ResourceStrings.TBvpeCfHS(7346),
                                        DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7352)),
                                        Path.GetExtension(strHeaderFiles[i]) });
                                    GenericFunctions.MoveFile(failurePath, strHeaderFiles[i], failureName);

                                    logMessage = new LogsMessage();
                                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(7374) + strHeaderFiles[i] +
                                                                ResourceStrings.ResourceStrings.TBvpeCfHS(7396) + failurePath;
                                    logMessage.LogMessageType = LogMessageType.FAILURE;
                                    WriteToLog(logMessage);
                                }
                            }
                            else
                            {
                                // A header file rejected by IsValidCSVHeader is logged and moved
                                // under its original name, without the timestamps the other two
                                // branches add.
                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(7434) + strHeaderFiles[i];
                                logMessage.LogMessageType = LogMessageType.FAILURE;
                                WriteToLog(logMessage);

                                string failurePath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(7494) +
                                                     DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7500)) + ResourceStrings.ResourceStrings.TBvpeCfHS(7520);
                                if (!Directory.Exists(failurePath))
                                {
                                    Directory.CreateDirectory(failurePath);
                                }
                                GenericFunctions.MoveFile(failurePath, strHeaderFiles[i], GenericFunctions.GetFileName(strHeaderFiles[i]));

                                logMessage = new LogsMessage();
                                logMessage.DisplayMessage = strHeaderFiles[i] + ResourceStrings.ResourceStrings.TBvpeCfHS(7550) + failurePath +
                                                            ResourceStrings.ResourceStrings.TBvpeCfHS(7628);
                                logMessage.LogMessageType = LogMessageType.SUCCESS;
                                WriteToLog(logMessage);
                            }
                        }
                    }
                }

                // Looping the rules files in split folder
                string[] strSplitEntities = Directory.GetFiles(Configuration.Instance.SplitFolder, ResourceStrings.ResourceStrings.TBvpeCfHS(7648));
                // Rule files come from two resource patterns. Unlike the upload list in
                // ProcessObject this combined list is not sorted, so files are taken in the order
                // GetFiles returns them, with first-pattern matches first.
                string[] strSplitInvoices = Directory.GetFiles(Configuration.Instance.SplitFolder, ResourceStrings.ResourceStrings.TBvpeCfHS(7662));
                string[] strSplitrules = new string[strSplitEntities.Length + strSplitInvoices.Length];
                strSplitEntities.CopyTo(strSplitrules, 0);
                strSplitInvoices.CopyTo(strSplitrules, strSplitEntities.Length);

                foreach (string strSplitrule in strSplitrules)
                {
                    // This call also overwrites strFileMessageType.
                    if (IsValidCSVFile(strSplitrule))
                    {
                        // SpilFiles groups the file's messages by version, and each key becomes
                        // one output file in UploadFolder. The file name holds the version and two
                        // formatted DateTime.Now values, so ProcessObject can pick these files up
                        // in the same pass if they match its patterns.
                        Dictionary<string, List<MessageBase>> strTemprules = Convertor.SpilFiles(GenericFunctions.ReadFileData(strSplitrule));
                        foreach (string version in strTemprules.Keys)
                        {
                            List<MessageBase> strCSVSplitRules;
                            // TryGetValue cannot miss here because the key comes from the same
                            // dictionary's Keys.
                            strTemprules.TryGetValue(version, out strCSVSplitRules);

                            string strSplitFilePath = string.Concat(new string[] {
                                Configuration.Instance.UploadFolder,
                                ResourceStrings.ResourceStrings.TBvpeCfHS(7676),
                                version,
                                ResourceStrings.ResourceStrings.TBvpeCfHS(7682),
                                DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7688)),
                                ResourceStrings.ResourceStrings.TBvpeCfHS(7708),
                                DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7714)),
                                ResourceStrings.ResourceStrings.TBvpeCfHS(7736) });

                            // Splitting messages
                            if (CSVDetailHash.Instance.CSVDetailsHash[Path.GetFileName(strSplitrule)] != null)
                            {
                                // When CSVDetailHash holds a non-null entry under the rule file's
                                // name, SplitMessages receives the header file path that entry
                                // points to. Otherwise it receives the rule file's own path. The
                                // entry is left in the table either way.
                                GenericFunctions.SplitMessages(strSplitFilePath, strCSVSplitRules,
                                    CSVDetailHash.Instance.CSVDetailsHash[Path.GetFileName(strSplitrule)].ToString());
                            }
                            else
                            {
                                GenericFunctions.SplitMessages(strSplitFilePath, strCSVSplitRules, strSplitrule);
                            }

                            logMessage = new LogsMessage();
                            logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(7748) + strSplitFilePath +
                                                        ResourceStrings.ResourceStrings.TBvpeCfHS(7792) + strSplitrule;
                            logMessage.LogMessageType = LogMessageType.SUCCESS;
                            WriteToLog(logMessage);
                        }

                        // Move file to history folder
                        string strArchivPath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(7818) +
                                               DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7824)) + ResourceStrings.ResourceStrings.TBvpeCfHS(7844);
                        // The rule file is archived under its original name only after all its
                        // versions have been written. If a split throws, the rule file stays in
                        // SplitFolder.
                        GenericFunctions.MoveFile(strArchivPath, strSplitrule, GenericFunctions.GetFileName(strSplitrule));
                    }
                    else
                    {
                        // A rule file that fails IsValidCSVFile is moved under its original name
                        // into a failure folder created if absent. IsValidCSVFile has usually
                        // logged the reason already.
                        string failurePath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(7860) +
                                             DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(7866)) + ResourceStrings.ResourceStrings.TBvpeCfHS(7886);
                        if (!Directory.Exists(failurePath))
                        {
                            Directory.CreateDirectory(failurePath);
                        }
                        GenericFunctions.MoveFile(failurePath, strSplitrule, GenericFunctions.GetFileName(strSplitrule));

                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = strSplitrule + ResourceStrings.ResourceStrings.TBvpeCfHS(7916) + failurePath +
                                                    ResourceStrings.ResourceStrings.TBvpeCfHS(7994);
                        logMessage.LogMessageType = LogMessageType.SUCCESS;
                        WriteToLog(logMessage);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (IOException ex)
            {
                // IOException is caught before the general handler, as C# requires the more
                // specific type first. Both handlers log a full error entry and do not rethrow.
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(8014);
                logMessage.LogMessageType = LogMessageType.FAILURE;
                logMessage.Exception = ExceptionMgr.GetExceptionMessage(ex);
                logMessage.ExceptionTime = DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(8222));
                logMessage.ModuleName = ResourceStrings.ResourceStrings.TBvpeCfHS(8268);
                logMessage.ClassName = ResourceStrings.ResourceStrings.TBvpeCfHS(8290);
                logMessage.MethodName = ResourceStrings.ResourceStrings.TBvpeCfHS(8324);
                WriteErrorLog(logMessage);
            }
            catch (Exception ex)
            {
                logMessage = new LogsMessage();
                // The displayed text depends on whether the exception's Source equals a resource
                // value; the rest of the entry is filled the same way in both cases.
                if (ex.Source.Equals(ResourceStrings.ResourceStrings.TBvpeCfHS(8352)))
                {
                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(8414);
                }
                else
                {
                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(8476);
                }
                logMessage.LogMessageType = LogMessageType.FAILURE;
                logMessage.Exception = ExceptionMgr.GetExceptionMessage(ex);
                logMessage.ExceptionTime = DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(8530));
                logMessage.ModuleName = ResourceStrings.ResourceStrings.TBvpeCfHS(8576);
                logMessage.ClassName = ResourceStrings.ResourceStrings.TBvpeCfHS(8598);
                logMessage.MethodName = ResourceStrings.ResourceStrings.TBvpeCfHS(8632);
                WriteErrorLog(logMessage);
            }
        }

        // Get or create the signature file of the given file
        private string GetSignFilePath(string strFilePath)
        {
            // Returns the path of a verified signature for the given file, or an empty string. An
            // existing signature file is reused; if none exists, one is generated from the file
            // and the configured SerialNo and written next to it. Verification runs in every case
            // that does not throw, and only a result equal to the expected resource value keeps
            // the path. A file name without a dot makes GetSignFileName return empty. File.Exists
            // on that is false, so a signature is generated but not written, and the method
            // returns empty.
            string strSerialNo = string.Empty;
            string strSignature = string.Empty;
            string strSignFilePath = string.Empty;
            LogsMessage logMessage;

            try
            {
                strSignFilePath = GetSignFileName(strFilePath);
                if (!File.Exists(strSignFilePath))
                {
                    // Without a SerialNo no signature can be generated; the path is cleared and
                    // only the log entry remains.
                    strSerialNo = Configuration.Instance.SerialNo;
                    if (strSerialNo != null && strSerialNo != string.Empty)
                    {
                        SignatureGenerator.GetServiceProviderDG(strFilePath, strSerialNo, ref strSignature);
                        // The generated signature counts only when it is non-empty, does not
                        // contain one resource marker text and does not equal another resource
                        // value. Otherwise the path is cleared so the caller treats the file as
                        // unsigned.
                        if (strSignature != string.Empty && !strSignature.Contains(ResourceStrings.ResourceStrings.TBvpeCfHS(8660)) &&
                            strSignature != ResourceStrings.ResourceStrings.TBvpeCfHS(8666))
                        {
                            if (strSignFilePath != string.Empty)
                            {
                                GenericFunctions.WriteFileData(strSignFilePath, strSignature);
                            }
                        }
                        else
                        {
                            logMessage = new LogsMessage();
                            logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(8674) + GenericFunctions.GetFileName(strFilePath);
                            logMessage.LogMessageType = LogMessageType.FAILURE;
                            WriteToLog(logMessage);
                            strSignFilePath = string.Empty;
                        }
                    }
                    else
                    {
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(8774) + GenericFunctions.GetFileName(strFilePath);
                        logMessage.LogMessageType = LogMessageType.FAILURE;
                        WriteToLog(logMessage);
                        strSignFilePath = string.Empty;
                    }
                }

                // Verification also runs after generation failed, on an already cleared path; in
                // that case the returned path stays empty whatever VerifySign reports.
                string strVerifyResult = VerifySignature.VerifySign(strFilePath, strSignFilePath, true, "");
                if (!strVerifyResult.Equals(ResourceStrings.ResourceStrings.TBvpeCfHS(8874)))
                {
                    logMessage = new LogsMessage();
                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(8892) + GenericFunctions.GetFileName(strFilePath);
                    logMessage.LogMessageType = LogMessageType.FAILURE;
                    WriteToLog(logMessage);
                    strSignFilePath = string.Empty;
                }
                else
                {
                    logMessage = new LogsMessage();
                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(8976) + GenericFunctions.GetFileName(strFilePath);
                    logMessage.LogMessageType = LogMessageType.SUCCESS;
                    WriteToLog(logMessage);
                }
                return strSignFilePath;
            }
            catch (ThreadAbortException)
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(9064) + GenericFunctions.GetFileName(strFilePath);
                logMessage.LogMessageType = LogMessageType.FAILURE;
                // This handler logs ex.Message directly instead of the ExceptionMgr text, and
                // returns an empty path like every other failure branch of the method.
                logMessage.Exception = ex.Message.ToString();
                logMessage.ExceptionTime = DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(9174));
                logMessage.ModuleName = ResourceStrings.ResourceStrings.TBvpeCfHS(9220);
                logMessage.ClassName = ResourceStrings.ResourceStrings.TBvpeCfHS(9242);
                logMessage.MethodName = ResourceStrings.ResourceStrings.TBvpeCfHS(9276);
                WriteErrorLog(logMessage);
                strSignFilePath = string.Empty;
                return strSignFilePath;
            }
        }

        // Build the signature file name of the given file
        private string GetSignFileName(string strFilePath)
        {
            // Builds the signature path from the folder part of strFilePath plus the first two
            // dot-separated parts of the file name joined by a resource separator. "…\inv.csv"
            // splits into "inv" and "csv", giving the folder, "inv", the separator and "csv".
            // "a.b.csv" uses only "a" and "b". A name without a dot gives an empty string. The
            // file's existence is not checked here.
            string[] strNameParts;
            string strSignFilePath = string.Empty;
            LogsMessage logMessage;
            string result;

            try
            {
                strNameParts = GenericFunctions.GetFileName(strFilePath).Split(new char[] { '.' });
                if (strNameParts.Length > 1)
                {
                    // The folder part is what remains after Replace removes the file name text
                    // from the full path.
                    strSignFilePath = strFilePath.Replace(GenericFunctions.GetFileName(strFilePath), "") + strNameParts[0] +
                                      ResourceStrings.ResourceStrings.TBvpeCfHS(9300) + strNameParts[1];
                }
                else
                {
                    strSignFilePath = string.Empty;
                }
                result = strSignFilePath;
            }
            catch (ThreadAbortException)
            {
                result = string.Empty;
            }
            catch (Exception ex)
            {
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(9326) + GenericFunctions.GetFileName(strFilePath);
                logMessage.Exception = ex.Message.ToString();
                logMessage.ExceptionTime = DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(9426));
                logMessage.ModuleName = ResourceStrings.ResourceStrings.TBvpeCfHS(9472);
                logMessage.ClassName = ResourceStrings.ResourceStrings.TBvpeCfHS(9494);
                logMessage.MethodName = ResourceStrings.ResourceStrings.TBvpeCfHS(9528);
                WriteErrorLog(logMessage);
                strSignFilePath = string.Empty;
                result = strSignFilePath;
            }
            return result;
        }

        //method to upload the file
        private void UploadFile(string strfilepath, string strSignFilePath)
        {
            // Sends one file and, on success or final failure, moves it and any signature into a
            // folder under UploadHistoryFolder. strSignFilePath selects the request: when it
            // equals a resource value, a ZIPUPLOAD call carries only strfilepath. Otherwise an
            // UPLOAD call carries both files. Failed sends are retried by calling this method
            // again, guarded by the retryCount field that ProcessObject resets for each file.
            IOperationResult result = null;
            string msg = string.Empty;

            // Both destination paths are built from the current time when the call starts; each
            // retry is a new call and builds them again.
            string successPath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(9576) +
                                 DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(9582)) + ResourceStrings.ResourceStrings.TBvpeCfHS(9602);
            string failurePath = Configuration.Instance.UploadHistoryFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(9608) +
                                 DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(9638)) + ResourceStrings.ResourceStrings.TBvpeCfHS(9658);

            LogsMessage logMessage;
            try
            {
                #region send and recieve
                // strSignFilePath is either a signature file path or one of the LanguageResource
                // values passed by ProcessObject. This branch reads strSignFilePath as a file and
                // puts both files and both sizes into the request. The other branch sends
                // strfilepath alone to ZipUploadPortalURL.
                if (strSignFilePath != ResourceStrings.ResourceStrings.TBvpeCfHS(9664))
                {
                    // ParentId is compared with a number parsed from resource text. On a match the
                    // request ends with ZIP_LICID and the license UserId; otherwise a resource
                    // suffix is appended instead. Both branches first add the portal URL, ZIP_URL
                    // with the entity code, and strFileMessageType from IsValidCSVFile. Then come
                    // the numeric EntityType, ZIP_FNAME with the full file path, ZIP_LEN with its
                    // size, and the signature size.
                    if (LicenseConstants.Instance.ParentId == int.Parse(ResourceStrings.ResourceStrings.TBvpeCfHS(9674)))
                    {
                        msg = LicenseConstants.Instance.UploadPortalURL;
                        msg = msg + LanguageResource.ZIP_URL + LicenseConstants.Instance.EntityCode;
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(9690) + strFileMessageType;
                        msg = string.Concat(new string[] { msg, ResourceStrings.ResourceStrings.TBvpeCfHS(9702),
                            Convert.ToInt32(LicenseConstants.Instance.EntityType).ToString(), LanguageResource.ZIP_FNAME, strfilepath });
                        msg = msg + LanguageResource.ZIP_LEN + GenericFunctions.GetFileSize(strfilepath).ToString();
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(9738) + GenericFunctions.GetFileSize(strSignFilePath).ToString();
                        msg = msg + LanguageResource.ZIP_LICID + LicenseConstants.Instance.UserId;
                    }
                    else
                    {
                        msg = LicenseConstants.Instance.UploadPortalURL;
                        msg = msg + LanguageResource.ZIP_URL + LicenseConstants.Instance.EntityCode;
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(9772) + strFileMessageType;
                        msg = string.Concat(new string[] { msg, ResourceStrings.ResourceStrings.TBvpeCfHS(9784),
                            Convert.ToInt32(LicenseConstants.Instance.EntityType).ToString(), LanguageResource.ZIP_FNAME, strfilepath });
                        msg = msg + LanguageResource.ZIP_LEN + GenericFunctions.GetFileSize(strfilepath).ToString();
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(9820) + GenericFunctions.GetFileSize(strSignFilePath).ToString();
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(9832);
                    }

                    // The request names the original source file when CSVDetailHash has an entry
                    // under this file's name. The entry is removed once used, so a retry of the
                    // same file finds nothing and appends the label with an empty name.
                    if (CSVDetailHash.Instance.CSVDetailsHash.Contains(Path.GetFileName(strfilepath).Trim()))
                    {
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(9846) + Path.GetFileName(
                            CSVDetailHash.Instance.CSVDetailsHash[Path.GetFileName(strfilepath).Trim()].ToString().Trim());
                        CSVDetailHash.Instance.CSVDetailsHash.Remove(Path.GetFileName(strfilepath).Trim());
                    }
                    else
                    {
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(9860) + string.Empty;
                    }

                    // Every attempt, the first included, waits UploadTimer milliseconds before
                    // sending, since Thread.Sleep takes milliseconds. Each retry adds another
                    // second, so a file that fails four times waits four UploadTimer periods plus
                    // three seconds in all.
                    Thread.Sleep(LicenseConstants.Instance.UploadTimer);

                    // Both files are read fully into memory. If strSignFilePath cannot be read,
                    // the exception reaches the catch below, which hands both paths to
                    // MoveAndDeleteCsvFile as failed.
                    result = Transceiver.SendReceive(SendReceiveType.UPLOAD, new object[] { File.ReadAllBytes(strfilepath), File.ReadAllBytes(strSignFilePath), msg });
                    if (result.Success)
                    {
                        // Write log and continue
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(9874) + strfilepath;
                        logMessage.LogMessageType = LogMessageType.SUCCESS;
                        WriteToLog(logMessage);

                        MoveAndDeleteCsvFile(successPath, strfilepath, strSignFilePath, false);
                    }
                    else if (retryCount < 3)
                    {
                        // The first call runs with retryCount 0 and retries run with 1, 2 and 3,
                        // so a file is sent at most four times before it goes to the failure
                        // folder. Retry notes go through GenericFunctions.WriteLog rather than
                        // WriteToLog. Each retry is a nested call, and when it returns this call
                        // has nothing further to do.
                        string retryMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(9942) + strfilepath +
                                              ResourceStrings.ResourceStrings.TBvpeCfHS(10002) + result.Message.ToString();
                        GenericFunctions.WriteLog(ResourceStrings.ResourceStrings.TBvpeCfHS(10048), DateTime.Now.ToString(),
                            ResourceStrings.ResourceStrings.TBvpeCfHS(10070), ResourceStrings.ResourceStrings.TBvpeCfHS(10092),
                            ResourceStrings.ResourceStrings.TBvpeCfHS(10126), retryMessage);
                        retryCount++;
                        Thread.Sleep(1000);
                        UploadFile(strfilepath, strSignFilePath);
                    }
                    else
                    {
                        // Write log
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(10146) + strfilepath +
                                                    ResourceStrings.ResourceStrings.TBvpeCfHS(10206) + result.Message;
                        logMessage.LogMessageType = LogMessageType.FAILURE;
                        WriteToLog(logMessage);

                        MoveAndDeleteCsvFile(failurePath, strfilepath, strSignFilePath, true);
                    }
                }
                else
                {
                    // The single-file request uses ZipUploadPortalURL and carries no message type
                    // and no signature size. A ParentId match appends ZIP_LICID with the UserId,
                    // while the other branch ends with a resource suffix instead.
                    if (LicenseConstants.Instance.ParentId == int.Parse(ResourceStrings.ResourceStrings.TBvpeCfHS(10216)))
                    {
                        msg = LicenseConstants.Instance.ZipUploadPortalURL;
                        msg = msg + LanguageResource.ZIP_URL + LicenseConstants.Instance.EntityCode;
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(10232);
                        msg = string.Concat(new string[] { msg, ResourceStrings.ResourceStrings.TBvpeCfHS(10250),
                            Convert.ToInt32(LicenseConstants.Instance.EntityType).ToString(), LanguageResource.ZIP_FNAME, strfilepath });
                        msg = msg + LanguageResource.ZIP_LEN + GenericFunctions.GetFileSize(strfilepath).ToString();
                        msg = msg + LanguageResource.ZIP_LICID + LicenseConstants.Instance.UserId;
                    }
                    else
                    {
                        msg = LicenseConstants.Instance.ZipUploadPortalURL;
                        msg = msg + LanguageResource.ZIP_URL + LicenseConstants.Instance.EntityCode;
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(10308);
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(10326) + Convert.ToInt32(LicenseConstants.Instance.EntityType).ToString();
                        msg = msg + LanguageResource.ZIP_FNAME + strfilepath;
                        msg = msg + LanguageResource.ZIP_LEN + GenericFunctions.GetFileSize(strfilepath).ToString();
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(10362);
                    }

                    // The CSVDetailHash lookup happens only while ZipUpload is on. Its key is the
                    // file name without extension plus ZIP_EXT, which for an archive built by
                    // ProcessObject is the archive's own file name. The entry is removed once
                    // used, as in the signed branch.
                    if (Configuration.Instance.ZipUpload == true)
                    {
                        if (CSVDetailHash.Instance.CSVDetailsHash.Contains(Path.GetFileNameWithoutExtension(strfilepath).Trim()
                            + LanguageResource.ZIP_EXT))
                        {
                            msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(10388) + Path.GetFileName(
                                CSVDetailHash.Instance.CSVDetailsHash[Path.GetFileNameWithoutExtension(strfilepath).Trim()
                                + LanguageResource.ZIP_EXT].ToString().Trim());
                            CSVDetailHash.Instance.CSVDetailsHash.Remove(Path.GetFileNameWithoutExtension(strfilepath).Trim()
                                + LanguageResource.ZIP_EXT);
                        }
                        else
                        {
                            msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(10426) + string.Empty;
                        }
                    }
                    else
                        msg = msg + ResourceStrings.ResourceStrings.TBvpeCfHS(10440) + string.Empty;

                    Thread.Sleep(LicenseConstants.Instance.UploadTimer);

                    // Only strfilepath is read into this request; for an archive built by
                    // ProcessObject the signature file is one of its entries.
                    result = Transceiver.SendReceive(SendReceiveType.ZIPUPLOAD,
                        new object[] { File.ReadAllBytes(strfilepath), msg });

                    if (result.Success)
                    {
                        // Write log and continue
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(10454) + strfilepath +
                                                    ResourceStrings.ResourceStrings.TBvpeCfHS(10522) + result.Message;
                        logMessage.LogMessageType = LogMessageType.SUCCESS;
                        WriteToLog(logMessage);

                        MoveAndDeleteCsvFile(successPath, strfilepath, strSignFilePath, false);
                    }
                    else if (result.Obj == null)
                    {
                        // Write log and continue
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(10532) + strfilepath +
                                                    ResourceStrings.ResourceStrings.TBvpeCfHS(10592) + result.Message;
                        logMessage.LogMessageType = LogMessageType.FAILURE;
                        WriteToLog(logMessage);

                        MoveAndDeleteCsvFile(failurePath, strfilepath, strSignFilePath, true);
                    }
                    else if (retryCount < 3)
                    {
                        // The same rule as in the signed branch applies: at most three nested
                        // retries, each after a one-second sleep, with notes written through
                        // GenericFunctions.WriteLog.
                        string retryMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(10602) + strfilepath +
                                              ResourceStrings.ResourceStrings.TBvpeCfHS(10662) + result.Message;
                        GenericFunctions.WriteLog(ResourceStrings.ResourceStrings.TBvpeCfHS(10708), DateTime.Now.ToString(),
                            ResourceStrings.ResourceStrings.TBvpeCfHS(10730), ResourceStrings.ResourceStrings.TBvpeCfHS(10752),
                            ResourceStrings.ResourceStrings.TBvpeCfHS(10786), retryMessage);
                        Thread.Sleep(1000);
                        retryCount++;
                        UploadFile(strfilepath, strSignFilePath);
                    }
                    else
                    {
                        // Write log
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(10806) + strfilepath +
                                                    ResourceStrings.ResourceStrings.TBvpeCfHS(10866) + result.Message;
                        logMessage.LogMessageType = LogMessageType.FAILURE;
                        WriteToLog(logMessage);

                        MoveAndDeleteCsvFile(failurePath, strfilepath, strSignFilePath, true);
                    }

                }
                #endregion
            }
            catch (ThreadAbortException)
            {
                //No exceptions, as we are supposed to abort the thread.
            }
            catch (Exception ex)
            {
                // An exception during an attempt is logged and ends retrying for this file, which
                // is moved to the failure folder at once. A nested retry catches its own
                // exceptions, so the outer call never sees them.
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(10876) + strfilepath;
                logMessage.Exception = ex.Message;
                logMessage.ExceptionTime = DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(10944));
                logMessage.ModuleName = LanguageResource.S_MODULENAME;
                logMessage.ClassName = LanguageResource.S_CLASSNAME;
                logMessage.MethodName = LanguageResource.METHODNAME12;
                WriteErrorLog(logMessage);
                //Move Failed files
                MoveAndDeleteCsvFile(failurePath, strfilepath, strSignFilePath, true);
            }
        }


        //Method for moving the file and its signature to the given folder
        private void MoveAndDeleteCsvFile(string strFolder, string strfilepath, string strSignFilePath, bool isFailed)
        {
            // Moves a file, and its signature when there is one, into strFolder, creating the
            // folder if needed. When strSignFilePath differs from a resource value, both files are
            // copied as text through ReadFileData and WriteFileData. Each original is deleted only
            // after its write reports success. Otherwise only strfilepath is moved with File.Move.
            // isFailed only selects FAILURE or SUCCESS for the log entries, and exceptions are
            // logged without rethrowing, so a failing step leaves unfinished files in place.
            string strData = string.Empty;
            bool isWritten = false;
            LogsMessage logMessage;

            try
            {
                if (!Directory.Exists(strFolder))
                {
                    Directory.CreateDirectory(strFolder);
                }
                if (strSignFilePath != ResourceStrings.ResourceStrings.TBvpeCfHS(11070))
                {
                    strData = GenericFunctions.ReadFileData(strfilepath);
                    // When ReadFileData returns an empty string nothing is copied or logged, and
                    // the signature is skipped as well, so both files stay where they are.
                    if (strData != string.Empty)
                    {
                        isWritten = GenericFunctions.WriteFileData(strFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(11080) +
                                                                   GenericFunctions.GetFileName(strfilepath), strData);
                        // The original is deleted only when WriteFileData reported success and the
                        // file still exists. If the write failed the original remains, yet the
                        // entry below is still written.
                        if (isWritten && File.Exists(strfilepath))
                        {
                            File.Delete(strfilepath);
                        }
                        logMessage = new LogsMessage();
                        logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(11086) + strfilepath +
                                                    ResourceStrings.ResourceStrings.TBvpeCfHS(11108) + strFolder;
                        logMessage.LogMessageType = isFailed ? LogMessageType.FAILURE : LogMessageType.SUCCESS;
                        WriteToLog(logMessage);

                        // The signature follows the same copy-then-delete rule and is handled only
                        // after the data file's entry has been logged.
                        strData = GenericFunctions.ReadFileData(strSignFilePath);
                        if (strData != string.Empty)
                        {
                            isWritten = GenericFunctions.WriteFileData(strFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(11172) +
                                                                       GenericFunctions.GetFileName(strSignFilePath), strData);
                            if (isWritten && File.Exists(strSignFilePath))
                            {
                                File.Delete(strSignFilePath);
                            }
                            logMessage = new LogsMessage();
                            logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(11178) + strSignFilePath +
                                                        ResourceStrings.ResourceStrings.TBvpeCfHS(11202) + strFolder;
                            logMessage.LogMessageType = isFailed ? LogMessageType.FAILURE : LogMessageType.SUCCESS;
                            WriteToLog(logMessage);
                        }
                    }
                }
                else
                {
                    if (!Directory.Exists(strFolder))
                    {
                        Directory.CreateDirectory(strFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(11266) +
                                                  DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(11272)));
                    }
                    // File.Move throws when the destination already exists, so an earlier file of
                    // the same name there is deleted first and the newer file takes its place.
                    if (File.Exists(strFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(11292) + GenericFunctions.GetFileName(strfilepath)))
                    {
                        File.Delete(strFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(11298) + GenericFunctions.GetFileName(strfilepath));
                    }
                    File.Move(strfilepath, strFolder + ResourceStrings.ResourceStrings.TBvpeCfHS(11304) + GenericFunctions.GetFileName(strfilepath));
                    logMessage = new LogsMessage();
                    logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(11310) + strfilepath +
                                                ResourceStrings.ResourceStrings.TBvpeCfHS(11332) + strFolder;
                    logMessage.LogMessageType = isFailed ? LogMessageType.FAILURE : LogMessageType.SUCCESS;
                    WriteToLog(logMessage);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                //No Exception 
            }
            catch (Exception ex)
            {
                // Errors are logged with LanguageResource module, class and method names and are
                // not rethrown, so the caller carries on with its next step.
                logMessage = new LogsMessage();
                logMessage.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(11396) + strfilepath;
                logMessage.LogMessageType = LogMessageType.FAILURE;
                logMessage.Exception = ex.Message.ToString();
                logMessage.ExceptionTime = DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(11450));
                logMessage.ModuleName = LanguageResource.S_MODULENAME;
                logMessage.ClassName = LanguageResource.S_CLASSNAME;
                logMessage.MethodName = LanguageResource.METHODNAME13;
                WriteErrorLog(logMessage);
            }
        }

        #endregion

        #region IHandler methods

        /// <summary>
        /// Stops the NavigatorServer for this FileUploader Module
        /// </summary>
        public override void Stop()
        {
            // Stopping is left entirely to the Handler base class.
            base.Stop();
        }

        /// <summary>
        /// Dispose this FileUploader module
        /// </summary>
        public override void Dispose()
        {
            // Disposal is left to the base class; this class keeps no disposable object in a
            // field, only the message type string and the retry counter.
            base.Dispose();
        }
        #endregion
    }
}
