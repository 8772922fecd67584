/*
 * Downloads server files for a fixed set of folders, writes each one under the configured download
 * folder, and acknowledges each one back to the portal. For each folder, DownloadFolderFiles first
 * requests the list of file ids, then polls a zip download request per id. The status string in
 * each reply decides whether polling goes on. After each file is written and logged, the returned
 * id text is sent back as DOWNLOAD_ACK requests, split into comma-bounded chunks when it is long.
 * Settings are read from the LicenseConstants and Configuration singletons on every request.
 */
using System;
using System.Linq;

namespace Navigator
{
    /// <summary>
    /// Reuses the Manager-based plumbing of FileDownloader and replaces its DownloadFiles with a
    /// per-folder zip download.
    /// </summary>
    public class FileDownloaderWithZip : FileDownloader
    {
        public FileDownloaderWithZip(Manager manager) : base(manager)
        {

        }

        /// <summary>
        /// Folders are handled one after another. A failure inside one folder only ends that
        /// folder's call, so the later folders and DownloadCount still run.
        /// </summary>
        public override void DownloadFiles()
        {
            DownloadFolderFiles(Common.STPConstants.STR_IFN515);

            // The second folder is skipped when the licensed entity type is STU_2.
            if (Common.LicenseConstants.Instance.EntityType != DataTypes.ENTITYTYPE.STU_2)
            {
                DownloadFolderFiles(Common.STPConstants.STR_IFN598);
            }

            DownloadFolderFiles(Common.STPConstants.STR_IFN548);

            DownloadCount();
        }

        /// <summary>
        /// Holds every step for one folder: list query, polling download, file write, log entry and
        /// acknowledgement.
        /// </summary>
        private void DownloadFolderFiles(string folderName)
        {
            string downloadFolder = String.Empty;
            string folderPath = String.Empty;
            string[] fileIds = null;

            // The list query URL carries the entity code, the entity type as an integer, the inbox
            // date ticks, the trimmed folder name and AutoMode converted to an integer string. On
            // success, result.Obj is expected to be a string array of ids.
            global::Common.IOperationResult result = Transceiver.SendReceive(SendReceiveType.ZIPINFODOWNLOAD, new object[]
                {
                    string.Concat(new object[]
                    {
                        Common.LicenseConstants.Instance.DownloadPortalURL,
                        ResourceStrings.ResourceStrings.TBvpeCfHS(3392),
                        Common.LicenseConstants.Instance.EntityCode,
                        ResourceStrings.ResourceStrings.TBvpeCfHS(3402),
                        Convert.ToInt32(Common.LicenseConstants.Instance.EntityType),
                        ResourceStrings.ResourceStrings.TBvpeCfHS(3414),
                        Common.Configuration.Instance.InboxDateTicks,
                        ResourceStrings.ResourceStrings.TBvpeCfHS(3426),
                        folderName.Trim(),
                        ResourceStrings.ResourceStrings.TBvpeCfHS(3438),
                        Convert.ToInt32(Common.Configuration.Instance.AutoMode).ToString()
                    })
                });

            // A failed list request is logged and nothing more is done for this folder. The log
            // level is Information when the message contains one resource-defined marker, and
            // Error otherwise.
            if (!result.Success)
            {
                LogsMessage errorLog = new LogsMessage();
                errorLog.DisplayMessage = result.Message.ToString();
                if (result.Message.ToString().Contains(ResourceStrings.ResourceStrings.TBvpeCfHS(3876)))
                {
                    errorLog.LogMessageType = Common.STPConstants.LogMessageType.Information;
                }
                else
                {
                    errorLog.LogMessageType = Common.STPConstants.LogMessageType.Error;
                }
                WriteToLog(errorLog);
                return;
            }

            fileIds = (string[])result.Obj;

            string fileIdList = String.Empty;
            string status = String.Empty;

            foreach (string fileId in fileIds)
            {
                status = ResourceStrings.ResourceStrings.TBvpeCfHS(3456);
                // The loop repeats for as long as status equals the resource value 3870. Status
                // starts at the value 3456, and each pass replaces it, either with the server-sent
                // status or with the failure value.
                while (status == ResourceStrings.ResourceStrings.TBvpeCfHS(3870))
                {
                    // The id text is cleared on each pass, so an acknowledgement only carries ids
                    // from the current response.
                    fileIdList = String.Empty;
                    // Each id is read as a tick count. A non-numeric id makes long.Parse throw,
                    // which ends the whole method.
                    DateTime fileTime = new DateTime(long.Parse(fileId));
                    // Thread.Sleep takes milliseconds, so DownloadTimer sets the wait before every
                    // request, including the first.
                    System.Threading.Thread.Sleep(Common.LicenseConstants.Instance.DownloadTimer);

                    global::Common.IOperationResult fileResult = Transceiver.SendReceive(SendReceiveType.ZIPDOWNLOAD, new object[]
                        {
                            string.Concat(new object[]
                            {
                                Common.LicenseConstants.Instance.DownloadPortalURL,
                                ResourceStrings.ResourceStrings.TBvpeCfHS(3462),
                                Common.LicenseConstants.Instance.EntityCode,
                                ResourceStrings.ResourceStrings.TBvpeCfHS(3472),
                                folderName.Trim(),
                                ResourceStrings.ResourceStrings.TBvpeCfHS(3484),
                                Convert.ToInt32(Common.LicenseConstants.Instance.EntityType),
                                ResourceStrings.ResourceStrings.TBvpeCfHS(3496),
                                fileTime.Ticks,
                                ResourceStrings.ResourceStrings.TBvpeCfHS(3508)
                            })
                        });

                    // A failed download uses the same marker-based Information/Error split as the
                    // list request. It then jumps back to the while condition with status set to
                    // value 3848.
                    if (!fileResult.Success)
                    {
                        status = ResourceStrings.ResourceStrings.TBvpeCfHS(3848);
                        LogsMessage failureLog = new LogsMessage();
                        failureLog.DisplayMessage = fileResult.Message.ToString();
                        if (fileResult.Message.ToString().Contains(ResourceStrings.ResourceStrings.TBvpeCfHS(3854)))
                        {
                            failureLog.LogMessageType = Common.STPConstants.LogMessageType.Information;
                        }
                        else
                        {
                            failureLog.LogMessageType = Common.STPConstants.LogMessageType.Error;
                        }
                        WriteToLog(failureLog);
                        continue;
                    }

                    // The reply layout is fixed by position: 0 is the data bytes, 1 the length
                    // read, 2 the id text, 3 the total file size and 4 the next status.
                    Object[] objArray = (Object[])fileResult.Obj;
                    byte[] data = (byte[])objArray[0];
                    long dataReadLength = Convert.ToInt64(objArray[1]);
                    long fileSize = Convert.ToInt64(objArray[3]);
                    fileIdList = ResourceStrings.ResourceStrings.TBvpeCfHS(3530) + (string)objArray[2];
                    status = (string)objArray[4];

                    // The target directory is the download folder, then a subfolder named from the
                    // id's timestamp in a resource-defined format, then the untrimmed folder name.
                    downloadFolder = Common.Configuration.Instance.DownloadFolder;
                    folderPath = Common.GenericFunctions.GetFolderPath(string.Concat(new object[]
                        {
                            downloadFolder,
                            System.IO.Path.DirectorySeparatorChar,
                            fileTime.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(3536)),
                            System.IO.Path.DirectorySeparatorChar,
                            folderName
                        }));

                    // The file name is the trimmed folder name plus the current local time in a
                    // resource-defined format, so two passes normally produce distinct names.
                    string filePath = string.Concat(new object[]
                        {
                            folderPath,
                            System.IO.Path.DirectorySeparatorChar,
                            folderName.Trim(),
                            ResourceStrings.ResourceStrings.TBvpeCfHS(3556),
                            DateTime.Now.ToString(ResourceStrings.ResourceStrings.TBvpeCfHS(3562)),
                            ResourceStrings.ResourceStrings.TBvpeCfHS(3602)
                        });

                    // Sizes above int.MaxValue make Convert.ToInt32 throw OverflowException.
                    Common.GenericFunctions.WriteFileData(filePath, data, Convert.ToInt32(fileSize), Convert.ToInt32(dataReadLength));

                    // A success entry naming the written path is logged before any acknowledgement
                    // is sent.
                    LogsMessage log = new LogsMessage();
                    log.DisplayMessage = ResourceStrings.ResourceStrings.TBvpeCfHS(3614) + filePath + ResourceStrings.ResourceStrings.TBvpeCfHS(3636);
                    log.LogMessageType = Common.STPConstants.LogMessageType.Information;
                    WriteToLog(log);

                    // NoOfFileIDs is used as a character count of the id text, and the id text
                    // includes its resource prefix. A value of zero makes the division on the next
                    // line throw DivideByZeroException.
                    int idsPerRequest = Common.Configuration.Instance.NoOfFileIDs;
                    // Example: 25 characters with NoOfFileIDs 10 gives 25 / 10 + 1 = 3 parts. Any
                    // text shorter than NoOfFileIDs gives 1 part.
                    int partCount = fileIdList.Length / idsPerRequest + 1;

                    // A single part sends the whole id text in one acknowledgement, and the
                    // SendReceive result is not examined.
                    if (partCount == 1)
                    {
                        Transceiver.SendReceive(SendReceiveType.DOWNLOAD_ACK, new object[]
                            {
                                string.Concat(new object[]
                                {
                                    Common.LicenseConstants.Instance.DownloadPortalURL,
                                    ResourceStrings.ResourceStrings.TBvpeCfHS(3686),
                                    Common.LicenseConstants.Instance.EntityCode,
                                    ResourceStrings.ResourceStrings.TBvpeCfHS(3696),
                                    Convert.ToInt32(Common.LicenseConstants.Instance.EntityType),
                                    ResourceStrings.ResourceStrings.TBvpeCfHS(3708),
                                    folderName.Trim(),
                                    ResourceStrings.ResourceStrings.TBvpeCfHS(3728),
                                    fileIdList
                                })
                            });
                    }
                    else
                    {
                        string[] parts = new string[partCount];
                        int start = 0;
                        int end = 0;
                        // Each part except the last is cut at the last comma inside a growing
                        // window. The last part takes whatever remains.
                        for (int part = 1; part <= partCount; part++)
                        {
                            if (part == partCount)
                            {
                                // The final part runs from start to the end of the text, so no
                                // characters are dropped.
                                parts[part - 1] = fileIdList.Substring(start);
                                Transceiver.SendReceive(SendReceiveType.DOWNLOAD_ACK, new object[]
                                    {
                                        string.Concat(new object[]
                                        {
                                            Common.LicenseConstants.Instance.DownloadPortalURL,
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3794),
                                            Common.LicenseConstants.Instance.EntityCode,
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3804),
                                            Convert.ToInt32(Common.LicenseConstants.Instance.EntityType),
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3816),
                                            folderName.Trim(),
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3836),
                                            parts[part - 1]
                                        })
                                    });
                            }
                            else
                            {
                                // The window reaches NoOfFileIDs characters past the previous cut.
                                // In the 25-character example, if the last comma in the first 10
                                // characters is at index 8, the next search covers the first 18
                                // characters.
                                end = fileIdList.Substring(0, end + idsPerRequest).LastIndexOf(',');
                                // The length end - (start - 1) equals end - start + 1, so the
                                // comma at end closes this part. For start 0 and end 8 that is
                                // characters 0 to 8.
                                parts[part - 1] = fileIdList.Substring(start, end - (start - 1));
                                // The next part starts just after the comma, at index 9 in the
                                // example.
                                start = end + 1;
                                Transceiver.SendReceive(SendReceiveType.DOWNLOAD_ACK, new object[]
                                    {
                                        string.Concat(new object[]
                                        {
                                            Common.LicenseConstants.Instance.DownloadPortalURL,
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3740),
                                            Common.LicenseConstants.Instance.EntityCode,
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3750),
                                            Convert.ToInt32(Common.LicenseConstants.Instance.EntityType),
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3762),
                                            folderName.Trim(),
                                            ResourceStrings.ResourceStrings.TBvpeCfHS(3782),
                                            parts[part - 1]
                                        })
                                    });
                            }
                        }
                    }
                }
            }
        }
    }
}
