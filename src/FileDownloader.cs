/*
 * Pulls files for this licensed entity from a remote portal through Transceiver.SendReceive and
 * writes them under the configured download folder, in one subfolder per date and kind.
 * ProcessObject, the handler's work step, runs three independent jobs, each gated by subscribed
 * functionality flags: the message downloads (DownloadFiles, which calls Download for each message
 * type and then DownloadCount), the inbox download and the CSV download. Each request is a
 * semicolon-joined string of the portal URL, a literal operation word, the entity code or id and
 * the numeric entity type, and most requests also carry InboxDateTicks. WaitForDownload sleeps for
 * DownloadTimer before most requests, though not before the acknowledgements. Results and failures
 * go to the log through LogsMessage objects held in one shared field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DataTypes;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using Interfaces;
using Common;
using Navigator.Common;


namespace Navigator
{
    /// <summary>
    /// Uses members not declared in this class, such as m_Manager, TimerInterval, WriteToLog and
    /// WriteErrorLog.
    /// </summary>
    public class FileDownloader : Handler
    {
        /// <summary>
        /// Reused by every logging step; each message is built in a fresh LogsMessage assigned
        /// here, so the field only holds the most recent message.
        /// </summary>
        LogsMessage logsMessage;
        public UsableEventHandler ProcessExitEventHandler;
        public UsableEventHandler LogsAddedEventHandler;

        /// <summary>
        /// Keeps the manager reference in m_Manager, which is not declared in this class; no other
        /// setup happens until Initialize.
        /// </summary>
        public FileDownloader(Manager manager)
        {
            m_Manager = manager;
        }

        public override void Initialize()
        {
            // Sets the handler's timer interval to the same DownloadTimer value that
            // WaitForDownload sleeps for, before base.Initialize runs, so the value is already in
            // place during base initialization.
            TimerInterval = LicenseConstants.Instance.DownloadTimer;
            base.Initialize();
            return;
        }

        public override void Start()
        {
            base.Start();
            return;
        }

        /// <summary>
        /// Downloads the File
        /// </summary>
        public void Download(string strMessageType)
        {
            string strDownloadFolder = string.Empty;
            string strReceivedString = string.Empty;
            string strTempString = string.Empty;
            IOperationResult iOperationResult;
            string[] saArray;
            string strPath;
            IOperationResult fileResult;
            object[] oaFileInfo;
            byte[] data;
            long longlength, envelopeLength;
            DateTime dt;
            string[] sa;

            // Asks the portal for the list of files of this message type. Fields are joined with
            // ';' in a fixed order: URL, the word Type, entity code, entity type as an integer,
            // InboxDateTicks, the trimmed message type and AutoMode as 0 or 1; for example, type
            // 'X ' with AutoMode true ends the string with ';X;1'.
            iOperationResult = Transceiver.SendReceive(SendReceiveType.DOWNLOAD_FILE_LIST, LicenseConstants.Instance.DownloadPortalURL + ";" + "Type" + ";" + LicenseConstants.Instance.EntityCode + ";" +
                            (int)LicenseConstants.Instance.EntityType + ";" +
                            Configuration.Instance.InboxDateTicks + ";" +
                            strMessageType.Trim() + ";" +
                            Convert.ToInt32(Configuration.Instance.AutoMode).ToString());

            // When the list request fails, no file is fetched; the else branch decides how that
            // message is classed.
            if (iOperationResult.Success)
            {
                // Each entry is read as ticks|fileName: sa[0] later gives the date folder and
                // sa[1] the file name. Empty pieces are dropped by the split, so 'a||b' still
                // yields two parts.
                saArray = (string[])iOperationResult.Obj;
                for (int i = 0; i < saArray.Length; i++)
                {
                    strPath = saArray[i];
                    sa = strPath.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    // Skips any name that is empty, holds a character from
                    // Path.GetInvalidFileNameChars, or is . or .., so the name written under the
                    // download folder cannot point at another directory; the rest of the list is
                    // still processed.
                    if (!IsPlainFileName(sa[1]))
                    {
                        logsMessage = new LogsMessage();
                        logsMessage.DisplayMessage = "Invalid file name : " + sa[1];
                        logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                        WriteToLog(logsMessage);
                        continue;
                    }
                    // Pauses before each file request, in addition to the pause the caller makes
                    // before the list request.
                    WaitForDownload();

                    // Requests a single file. The message type comes last, and the AutoMode field
                    // of the list request is not sent.
                    fileResult = Transceiver.SendReceive(SendReceiveType.DOWNLOAD_FILE, LicenseConstants.Instance.DownloadPortalURL + ";" + "Type" + ";" + LicenseConstants.Instance.EntityCode + ";" +
                            (int)LicenseConstants.Instance.EntityType + ";" +
                            Configuration.Instance.InboxDateTicks + ";" +
                            sa[1] + ";" + strMessageType.Trim());

                    if (fileResult.Success)
                    {
                        // The result carries three values: the byte buffer, the length of the main
                        // file and the length of its envelope.
                        oaFileInfo = (object[])fileResult.Obj;
                        data = (byte[])oaFileInfo[0];
                        longlength = Convert.ToInt64(oaFileInfo[1]);
                        envelopeLength = Convert.ToInt64(oaFileInfo[2]);
                        // The buffer is decoded as ASCII only so that GetMessageType can pick the
                        // subfolder name; the bytes themselves are written unchanged.
                        strReceivedString = Encoding.ASCII.GetString(data);
                        strDownloadFolder = Configuration.Instance.DownloadFolder;
                        // The folder date comes from the ticks in the list entry, not from the
                        // current time, and is formatted as yyyyMMdd below.
                        dt = new DateTime(long.Parse(sa[0]));

                        // Builds DownloadFolder/yyyyMMdd/messageType with '/' separators and
                        // passes it to GetFolderPath; the file name is then joined with
                        // Path.DirectorySeparatorChar.
                        strTempString = GenericFunctions.GetFolderPath(strDownloadFolder + Path.AltDirectorySeparatorChar + dt.ToString("yyyyMMdd") + Path.AltDirectorySeparatorChar + GenericFunctions.GetMessageType(strReceivedString));
                        // Writes the main part with start 0 and count longlength. The envelope
                        // call below uses longlength as its start and envelopeLength as its count,
                        // so the buffer is read as main content followed by envelope.
                        GenericFunctions.WriteFileData(strTempString + Path.DirectorySeparatorChar + sa[1], data, 0, Convert.ToInt32(longlength));

                        logsMessage = new LogsMessage();
                        logsMessage.DisplayMessage = "File " + sa[1] + " downloaded successfully.";
                        logsMessage.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                        WriteToLog(logsMessage);

                        // Inserts '_Envelope' before the last four characters of the name, which
                        // fits a dot and a three-letter extension; for example, 'A.xml' (length 5,
                        // insert at index 1) becomes 'A_Envelope.xml'.
                        GenericFunctions.WriteFileData(strTempString + Path.DirectorySeparatorChar + sa[1].Insert(sa[1].Length - 4, "_Envelope"), data, Convert.ToInt32(longlength), Convert.ToInt32(envelopeLength));

                        logsMessage = new LogsMessage();
                        logsMessage.DisplayMessage = "Envelope of file " + sa[1] + " downloaded successfully.";
                        logsMessage.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                        WriteToLog(logsMessage);

                        // Acknowledges the file only after both parts are written and logged, and
                        // its reply is not checked. This request carries no InboxDateTicks field.
                        Transceiver.SendReceive(SendReceiveType.DOWNLOAD_ACK, LicenseConstants.Instance.DownloadPortalURL + ";" + "Type" + ";" + LicenseConstants.Instance.EntityCode + ";" +
                            (int)LicenseConstants.Instance.EntityType + ";" +
                            sa[1] + ";" + strMessageType.Trim());
                    }
                    else
                    {
                        // A failed file request is logged with the portal's message and the file
                        // name, and the loop moves on to the next entry.
                        logsMessage = new LogsMessage();
                        logsMessage.DisplayMessage = fileResult.Message.ToString() + " : " + sa[1];
                        logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                        WriteToLog(logsMessage);
                    }
                }
            }
            else
            {
                logsMessage = new LogsMessage();
                logsMessage.DisplayMessage = iOperationResult.Message.ToString();
                // A failure whose message contains 'No Files' means the list is empty, so it is
                // logged at Hierarchy level like the success messages rather than as an error.
                if (iOperationResult.Message.ToString().Contains("No Files"))
                {
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                }
                else
                {
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                }
                WriteToLog(logsMessage);
            }

            return;
        }


        /// <summary>
        /// Returns true only for a non-empty name that has no character from
        /// Path.GetInvalidFileNameChars and is neither . nor ..; on Windows that set includes both
        /// slash characters, so names like 'a/b' or '..\x' fail.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName)
                && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && fileName != "."
                && fileName != "..";
        }

        /// <summary>
        /// Downloads the file count.
        /// </summary>
        public void DownloadCount()
        {
            IOperationResult iOperationResult = null;
            try
            {
                // Asks for the count of waiting files. Unlike the other requests, this one sends
                // EntityId rather than EntityCode and sends no message type.
                iOperationResult = Transceiver.SendReceive(SendReceiveType.DOWNLOADCOUNT, LicenseConstants.Instance.DownloadPortalURL + ";" + "Type" + ";" +
                            LicenseConstants.Instance.EntityId + ";" +
                            (int)LicenseConstants.Instance.EntityType + ";" +
                            Configuration.Instance.InboxDateTicks + ";" +
                            Convert.ToInt32(Configuration.Instance.AutoMode).ToString());

                // Formats the last sync point from InboxDateTicks. The pattern combines 24-hour HH
                // with the tt designator, so under an English culture 14:05 reads '14:05:00 PM'.
                long ticks = Configuration.Instance.InboxDateTicks;
                DateTime date = new DateTime(ticks);
                string dt1 = date.ToString("yyyy-MM-dd HH:mm:ss tt");

                if (iOperationResult.Success)
                {
                    LogsMessage logsMessage1 = new LogsMessage();
                    // On success, the portal's message text is reported as the number of files.
                    logsMessage1.DisplayMessage = ("Last Sychronized Date time is " + dt1 + " No of files are " + iOperationResult.Message.ToString());
                    logsMessage1.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                    WriteToLog(logsMessage1);
                }
                else
                {
                    LogsMessage logsMessage1 = new LogsMessage();
                    if (iOperationResult.Message.ToString() == "License")
                    {
                        logsMessage1.DisplayMessage = iOperationResult.Message.ToString();
                        logsMessage1.LogMessageType = STPConstants.LogMessageType.Error;
                        WriteToLog(logsMessage1);
                    }
                    else
                    {
                        logsMessage1.DisplayMessage = iOperationResult.Message.ToString();
                        logsMessage1.LogMessageType = STPConstants.LogMessageType.Error;
                        WriteToLog(logsMessage1);
                    }
                }
            }
            catch (ThreadAbortException ThreadAbortExceptionFO)
            {
            }
            catch (Exception ex)
            {
                // Uses the portal's message when the request returned before the failure, and
                // otherwise the exception's own message. A ThreadAbortException is caught
                // separately above so it is not logged as an error.
                LogsMessage logsMessage12 = new LogsMessage();
                logsMessage12.DisplayMessage = (iOperationResult != null ? iOperationResult.Message.ToString() : ex.Message);
                logsMessage12.LogMessageType = STPConstants.LogMessageType.Error;
                WriteToLog(logsMessage12);
            }
            return;
        }

        /// <summary>
        /// Downloads the files.
        /// </summary>
        public virtual void DownloadFiles()
        {
            // Runs the message types in a fixed order with a pause before each: IFN515, then
            // IFN598 unless the entity type is CSCOMPANY, then IFN548, then the count. Exceptions
            // from Download are not caught here, so a failure in one type skips the later ones in
            // this pass.
            WaitForDownload();
            Download(STPConstants.STR_IFN515);
            if (LicenseConstants.Instance.EntityType != ENTITYTYPE.CSCOMPANY)
            {
                WaitForDownload();
                Download(STPConstants.STR_IFN598);
            }
            WaitForDownload();
            Download(STPConstants.STR_IFN548);
            WaitForDownload();
            DownloadCount();
        }

        /// <summary>
        /// Waits for download.
        /// </summary>
        public void WaitForDownload()
        {
            // Blocks the calling thread for DownloadTimer; this is the only pacing between portal
            // requests.
            Thread.Sleep(LicenseConstants.Instance.DownloadTimer);
            return;
        }

        /// <summary>
        /// Downloads the inbox file.
        /// </summary>
        private void DownloadInboxFiles()
        {
            string strReceivedString = string.Empty;
            string strFileName = string.Empty;
            string strDownloadFolder = string.Empty;
            string strTempString = string.Empty;
            IOperationResult iOperationResult;
            DateTime dt;

            // Does nothing, not even the pause, when inbox download is switched off in the
            // configuration.
            if (!Configuration.Instance.DownloadInbox)
                return;

            WaitForDownload();
            // Requests the inbox from the inbox portal URL; the fields include UserId just before
            // InboxDateTicks.
            iOperationResult = Transceiver.SendReceive(SendReceiveType.DOWNLOAD_INBOX, LicenseConstants.Instance.InboxDownloadPortalURL + ";" + "Type" + ";" + LicenseConstants.Instance.EntityCode + ";" +
                            (int)LicenseConstants.Instance.EntityType + ";" +
                            LicenseConstants.Instance.UserId + ";" +
                            Configuration.Instance.InboxDateTicks);

            if (iOperationResult.Success)
            {
                strReceivedString = Encoding.ASCII.GetString((byte[])iOperationResult.Obj);
                // Keeps only the text before the first '##'; for example, 'abc##xyz' becomes
                // 'abc'.
                if (strReceivedString.Contains("##"))
                {
                    strReceivedString = strReceivedString.Remove(strReceivedString.IndexOf("##"));
                }

                strDownloadFolder = Configuration.Instance.DownloadFolder;
                // The folder date comes from InboxDateTicks, while the file name below uses the
                // current local time, so the two dates can differ.
                dt = new DateTime(Configuration.Instance.InboxDateTicks);
                strTempString = GenericFunctions.GetFolderPath(strDownloadFolder + Path.AltDirectorySeparatorChar + dt.ToString("yyyyMMdd") + Path.AltDirectorySeparatorChar + "Inbox");
                // DateTime.Now is read twice, once for the date part and once for the time part.
                strFileName = LicenseConstants.Instance.EntityCode + "_Inbox_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss");

                // ASCII encodes one byte per character, so the string length equals the byte count
                // passed as the write length.
                GenericFunctions.WriteFileData(strTempString + Path.DirectorySeparatorChar + strFileName + ".txt", Encoding.ASCII.GetBytes(strReceivedString), 0, strReceivedString.Length);

                logsMessage = new LogsMessage();
                logsMessage.DisplayMessage = "Inbox file " + strFileName + " downloaded successfully.";
                logsMessage.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                WriteToLog(logsMessage);
            }
            else
            {
                logsMessage = new LogsMessage();
                logsMessage.DisplayMessage = iOperationResult.Message.ToString();
                if (iOperationResult.Message.ToString().Contains("No Files"))
                {
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                }
                else
                {
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                }
                WriteToLog(logsMessage);
            }
        }

        /// <summary>
        /// Downloads the CSV file.
        /// </summary>
        private void DownloadCsvFiles()
        {
            string strReceivedString = string.Empty;
            string strFileName = string.Empty;
            string strDownloadFolder = string.Empty;
            string strTempString = string.Empty;
            IOperationResult iOperationResult;
            DateTime dt;

            // Requests CSV data from the CSV portal URL; the request string ends with a trailing
            // ';'.
            WaitForDownload();
            iOperationResult = Transceiver.SendReceive(SendReceiveType.DOWNLOAD_598, LicenseConstants.Instance.CSVDownloadPortalURL + ";" + "Type" + ";" + LicenseConstants.Instance.EntityCode + ";" +
                            (int)LicenseConstants.Instance.EntityType + ";" +
                            Configuration.Instance.InboxDateTicks + ";");

            if (iOperationResult.Success)
            {
                // Applies the same '##' truncation as the inbox download.
                strReceivedString = Encoding.ASCII.GetString((byte[])iOperationResult.Obj);
                if (strReceivedString.Contains("##"))
                {
                    strReceivedString = strReceivedString.Remove(strReceivedString.IndexOf("##"));
                }

                strDownloadFolder = Configuration.Instance.DownloadFolder;
                dt = new DateTime(Configuration.Instance.InboxDateTicks);
                strTempString = GenericFunctions.GetFolderPath(strDownloadFolder + Path.AltDirectorySeparatorChar + dt.ToString("yyyyMMdd") + Path.AltDirectorySeparatorChar + "CSV");
                strFileName = LicenseConstants.Instance.EntityCode + "_CSV_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss");

                GenericFunctions.WriteFileData(strTempString + Path.DirectorySeparatorChar + strFileName + ".csv", Encoding.ASCII.GetBytes(strReceivedString), 0, strReceivedString.Length);

                // After the file is written, the same request type is sent again with the word Ack
                // in place of Type. Its reply is not checked, and an exception from the write
                // above skips it.
                Transceiver.SendReceive(SendReceiveType.DOWNLOAD_598, LicenseConstants.Instance.CSVDownloadPortalURL + ";" + "Ack" + ";" + LicenseConstants.Instance.EntityCode + ";" +
                            (int)LicenseConstants.Instance.EntityType + ";" +
                            Configuration.Instance.InboxDateTicks + ";");

                logsMessage = new LogsMessage();
                logsMessage.DisplayMessage = "CSV file " + strFileName + " downloaded successfully.";
                logsMessage.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                WriteToLog(logsMessage);
            }
            else
            {
                logsMessage = new LogsMessage();
                logsMessage.DisplayMessage = iOperationResult.Message.ToString();
                if (iOperationResult.Message.ToString().Contains("No Files"))
                {
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Hierarchy;
                }
                else
                {
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                }
                WriteToLog(logsMessage);
            }
        }

        /// <summary>
        /// Process object.
        /// </summary>
        protected override bool ProcessObject()
        {

            // The three jobs sit in separate try blocks, so an exception in one is logged and the
            // next still runs; the method returns true in every case.
            try
            {
                // Bit test: the job runs only when every bit of CSCOMPANY is set in
                // SubscribedFunctionality; otherwise an error line is logged instead.
                if ((LicenseConstants.Instance.SubscribedFunctionality & (NavigatorFunctionality.CSCOMPANY)) == (NavigatorFunctionality.CSCOMPANY))
                {
                    DownloadFiles();
                }
                else
                {
                    logsMessage = new LogsMessage();
                    logsMessage.DisplayMessage = "ProcessObject CSCOMPANY";
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                    WriteToLog(logsMessage);
                }
            }
            catch (ThreadAbortException threadAbortException)
            {
            }
            catch (Exception exception)
            {
                // The detailed error log is written only when the subscription check still passes,
                // which means the exception came while the job was enabled.
                if ((LicenseConstants.Instance.SubscribedFunctionality & (NavigatorFunctionality.CSCOMPANY)) == (NavigatorFunctionality.CSCOMPANY))
                {
                    logsMessage = new LogsMessage();
                    logsMessage.DisplayMessage = "ProcessObject CSCOMPANY";
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                    logsMessage.Exception = ExceptionMgr.GetExceptionMessage(exception);
                    // The time pattern uses 12-hour hh with no AM/PM marker and colons between the
                    // date parts.
                    logsMessage.ExceptionTime = DateTime.Now.ToString("yyyy:MM:dd hh:mm:ss");
                    logsMessage.ModuleName = "Navigator.FileDownloader";
                    logsMessage.ClassName = "FileDownloader";
                    logsMessage.MethodName = "ProcessObject";
                    WriteErrorLog(logsMessage);
                }
            }
            try
            {
                // Same bit test as above, here gating the inbox download on FORECASTVERIFICATION;
                // DownloadInboxFiles then also checks the DownloadInbox setting.
                if ((LicenseConstants.Instance.SubscribedFunctionality & (NavigatorFunctionality.FORECASTVERIFICATION)) == (NavigatorFunctionality.FORECASTVERIFICATION))
                {
                    DownloadInboxFiles();
                }
                else
                {
                    logsMessage = new LogsMessage();
                    logsMessage.DisplayMessage = "ProcessObject FORECASTVERIFICATION";
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                    WriteToLog(logsMessage);
                }
            }
            catch (ThreadAbortException threadAbortException)
            {
            }
            catch (Exception exception)
            {
                if ((LicenseConstants.Instance.SubscribedFunctionality & (NavigatorFunctionality.FORECASTVERIFICATION)) == (NavigatorFunctionality.FORECASTVERIFICATION))
                {
                    logsMessage = new LogsMessage();
                    logsMessage.DisplayMessage = "ProcessObject FORECASTVERIFICATION";
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                    logsMessage.Exception = ExceptionMgr.GetExceptionMessage(exception);
                    logsMessage.ExceptionTime = DateTime.Now.ToString("yyyy:MM:dd hh:mm:ss");
                    logsMessage.ModuleName = "Navigator.FileDownloader";
                    logsMessage.ClassName = "FileDownloader";
                    logsMessage.MethodName = "ProcessObject";
                    WriteErrorLog(logsMessage);
                }
            }
            try
            {

                // The CSV job is considered only when DownloadCSV is on and the entity type is
                // neither FO nor CSCOMPANY; outside that case nothing is logged, unlike the other
                // two jobs.
                if (Configuration.Instance.DownloadCSV && LicenseConstants.Instance.EntityType != ENTITYTYPE.FO && LicenseConstants.Instance.EntityType != ENTITYTYPE.CSCOMPANY)
                {

                    // Within that case, the TRANSFERORDER subscription bit decides between
                    // downloading and logging an error line.
                    if ((LicenseConstants.Instance.SubscribedFunctionality & (NavigatorFunctionality.TRANSFERORDER)) == (NavigatorFunctionality.TRANSFERORDER))
                    {
                        DownloadCsvFiles();
                    }
                    else
                    {
                        logsMessage = new LogsMessage();
                        logsMessage.DisplayMessage = "ProcessObject TRANSFERORDER";
                        logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                        WriteToLog(logsMessage);
                    }
                }
            }
            catch (ThreadAbortException threadAbortException)
            {
            }
            catch (Exception exception)
            {
                // Repeats the outer condition so the detailed error is logged only for
                // configurations that attempt the CSV job.
                if (Configuration.Instance.DownloadCSV && LicenseConstants.Instance.EntityType != ENTITYTYPE.FO && LicenseConstants.Instance.EntityType != ENTITYTYPE.CSCOMPANY)
                {
                    logsMessage = new LogsMessage();
                    logsMessage.DisplayMessage = "ProcessObject TRANSFERORDER";
                    logsMessage.LogMessageType = STPConstants.LogMessageType.Error;
                    logsMessage.Exception = ExceptionMgr.GetExceptionMessage(exception);
                    logsMessage.ExceptionTime = DateTime.Now.ToString("yyyy:MM:dd hh:mm:ss");
                    logsMessage.ModuleName = "Navigator.FileDownloader";
                    logsMessage.ClassName = "FileDownloader";
                    logsMessage.MethodName = "ProcessObject";
                    WriteErrorLog(logsMessage);
                }
            }
            return true;
        }

        public void CheckUploadStatus()
        {
        }

        /// <summary>
        /// Stops the FileDownloader
        /// </summary>
        public override void Stop()
        {
            // Delegates entirely to the base handler.
            base.Stop();
            return;
        }

        /// <summary>
        /// Disposes 
        /// </summary>
        public override void Dispose()
        {
            // Delegates entirely to the base handler.
            base.Dispose();
            return;
        }
    }
}
