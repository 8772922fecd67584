/*
 * Unpacks each pending archive listed in a table into a folder of its own and checks the unpacked
 * files. It then signs them and packs each signed file, with its signature file, into one new
 * archive per input archive. Extract_Sign walks the table and runs the checks, and
 * WriteInCompressedSplitedFile signs and writes each file or split piece, queuing both outputs on
 * that archive's compressor. The caller's OperationResult is passed by ref through both methods,
 * and later steps read the Success and Message that earlier steps left in it. The input rows are
 * updated in place, and copies of them, along with per-file rows, build up in a result table
 * returned through oResult.Obj.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Common;
using Navigator.Common;
namespace Navigator
{
     /// <summary>
     /// Has no fields. All state for a run lives in locals of Extract_Sign and in the tables and
     /// result object passed to it.
     /// </summary>
     public class ZipExtracter
    {
        /// <summary>
        /// Needs filesTable to have STATUS_FLAG, FULL_FILE_PATH_ and DECRYPT_MESSAGE columns. Only
        /// rows whose STATUS_FLAG is null or Pending are processed, and the others are left
        /// untouched. It returns the same oResult it was given by ref, with Obj set to the result
        /// table. Success and Message describe the last archive handled, while each archive's own
        /// outcome is in its row.
        /// </summary>
        public IOperationResult Extract_Sign(DataTable filesTable, string outputPath, Manager manager, bool DoSplit, string OutExtension, ref OperationResult oResult)
        {
            // Set whenever a step fails. It is reset to false before each unpacked file is signed.
            // At the end of an archive it decides whether the package is zipped and which final
            // Success and message are left.
            bool ex = false;
            LogsMessage message = null;
            // Rebuilt for each archive as an empty copy of filesTable's schema. Column 0 holds the
            // full paths of the files unpacked from that archive.
            DataTable localFileTable = null;
            // Collects every outcome row: archive rows imported with their final status, and rows
            // for signed files or split pieces. It is the table returned through oResult.Obj.
            DataTable tempTable = null;
            // Gets one row per split piece, mirroring the rows added to tempTable. Only tempTable
            // goes into the result.
            DataTable splitTable = null;
            // Holds the extension of the file being handled. Split pieces reuse it in their names
            // before the ending is swapped for OutExtension.
            string extension = string.Empty;
            XCeedCompressor CompressionUtility = null;
            XCeedCompressor UnzipUtility = null;
            string zipFilePath = string.Empty;
            string rootPath = string.Empty;
            // Set only when an archive's files sit in a nested folder, where it holds the outer
            // folder. It keeps that value across later archives.
            string path = string.Empty;

            // Copy brings schema and rows, and the Rows.Clear calls below leave only the schema.
            // Rows added later therefore share filesTable's columns.
            splitTable = filesTable.Copy();
            tempTable = filesTable.Copy();
            // Create Auxillary Table
            tempTable.Rows.Clear();
            splitTable.Rows.Clear();

            message = new LogsMessage();
            message.LogMessageType = STPConstants.LogMessageType.None;
            oResult.Message = "Processing the files";
            // Keeps the caller's root, because outputPath is reassigned to each archive's folder
            // in the loop.
            rootPath = outputPath;

            try
            {
                // Rows are addressed by index because their status and message are written back
                // into filesTable in place.
                for (int index = 0; index < filesTable.Rows.Count; index++)
                {
                    // A fresh empty copy for each archive, so one archive's file list never
                    // carries into the next.
                    localFileTable = filesTable.Copy();

                    localFileTable.Rows.Clear();
                    // Tracks, for this archive only, an empty file or a failed split or write.
                    // Once set, the archive's summary row is Failed whatever Success says.
                    bool fileErrorOccured = false;

                    // The DBNull test comes first and short-circuits, so the cast to StatusFlag
                    // only runs on a non-null value.
                    if (filesTable.Rows[index]["STATUS_FLAG"] == System.DBNull.Value || (DataTypes.StatusFlag)filesTable.Rows[index]["STATUS_FLAG"] == DataTypes.StatusFlag.Pending)
                    {
                        //get the file path from the row 
                        zipFilePath = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString();
                        // For D:\in\pay.file.zip the extension is ".zip", tempPath is
                        // D:\in\pay.file and the last segment is "pay.file". The archive then
                        // unpacks into rootPath\pay.file.
                        string extensions = Path.GetExtension(zipFilePath);
                        string tempPath = zipFilePath.Substring(0, zipFilePath.Length - extensions.Length);
                        string[] arr = tempPath.Split('\\');
                        outputPath = (rootPath + @"\" + arr[arr.Length - 1]);
                        // arr2 is split on dots, so its last element is the text after the final
                        // dot in the folder name. For D:\out\a.b, TableName later becomes "b". For
                        // a folder name with no dot, it becomes the whole folder name.
                        string[] arr2 = arr[arr.Length - 1].Split('.');
                        // Leftovers from an earlier run are removed first, subfolders included,
                        // so files in the folder come only from this archive.
                        if (Directory.Exists(outputPath))
                        {
                            // Top-level files are removed before a recursive delete of the folder
                            // and its subfolders. The folder is then recreated empty.
                            foreach (string file in Directory.GetFiles(outputPath))
                            {
                                File.Delete(file);
                            }
                            Directory.Delete(outputPath, true);
                        }
                        if (!(Directory.Exists(outputPath)))
                        {
                            Directory.CreateDirectory(outputPath);
                        }
                        // Create Compression Utility: each archive queues its signed files on a
                        // compressor of its own, so a refused archive's files never reach a later
                        // archive's package.
                        CompressionUtility = new XCeedCompressor();
                        // A separate compressor instance does the unpacking, so nothing it holds
                        // is queued on CompressionUtility.
                        UnzipUtility = new XCeedCompressor();
                        UnzipUtility.ZipFileName = zipFilePath;
                        UnzipUtility.UnZipFolderName = outputPath;
                        // Unpacks the whole archive into the folder made above.
                        UnzipUtility.UnZip();
                        localFileTable.TableName = arr2[arr2.Length - 1];
                        // Renames column 0 only in this copy. The rows added below fill just this
                        // column with file paths.
                        localFileTable.Columns[0].ColumnName = "FILE";

                        // Only top-level files are listed. When there are none, the files are
                        // expected in a subfolder named after TableName, for example
                        // rootPath\pay.file\file.
                        string[] files = Directory.GetFiles(outputPath);
                        if (files.Length == 0)
                        {
                            path = outputPath;

                            // From here on, outputPath points at the nested folder, which the
                            // checks, writes, deletes and zip path all use. path keeps the outer
                            // folder.
                            outputPath = outputPath + @"\" + localFileTable.TableName;
                            if (Directory.Exists(outputPath))
                            {
                                string[] innerFiles = Directory.GetFiles(outputPath);
                                // Rows are added only when the nested folder holds files. An empty
                                // folder takes the else branch and is refused.
                                if (innerFiles.Length != 0 && innerFiles != null)
                                {
                                    foreach (string fe in innerFiles)
                                    {
                                        localFileTable.NewRow();
                                        localFileTable.Rows.Add(new object[] { fe });
                                    }

                                    if (localFileTable.Rows.Count >= 1)
                                    {
                                        // The test is a substring match on the whole path, so a
                                        // folder name containing "497Archived" counts too.
                                        // Clearing the rows makes every later step skip this
                                        // archive.
                                        for (int count = 0; count < localFileTable.Rows.Count; count++)        
                                        {
                                            if (localFileTable.Rows[count][0].ToString().Contains("497Archived"))
                                            {
                                                oResult.Success = false;
                                                oResult.Message = "File is Archived and can't be decompressed";
                                                ex = true;
                                                filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                                message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                                filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                                tempTable.ImportRow(filesTable.Rows[index]);
                                                tempTable.AcceptChanges();
                                                string[] deletefiles = Directory.GetFiles(outputPath);
                                                foreach (string file in deletefiles)
                                                {
                                                    File.Delete(file);
                                                }
                                                if (Directory.Exists(outputPath))
                                                {
                                                    Directory.Delete(outputPath);
                                                }
                                                localFileTable.Rows.Clear();
                                                break;
                                            }
                                        }
                                    }
                                    // Files from the nested folder are checked only for the
                                    // archived marker and for a shared extension. They skip the
                                    // empty-text and sender-header checks applied to top-level
                                    // files.
                                    if (localFileTable.Rows.Count >= 1)
                                    {
                                        // Every file must share the first file's extension. With
                                        // a.txt and b.txt the archive passes; with a.txt and b.xml
                                        // it is refused. Clearing the rows ends the loop, because
                                        // count is no longer below Rows.Count.
                                        extension = Path.GetExtension(localFileTable.Rows[0][0].ToString());
                                        for (int count = 1; count < localFileTable.Rows.Count; count++)
                                        {
                                            string fileExtension = Path.GetExtension(localFileTable.Rows[count][0].ToString());
                                            if (extension != fileExtension)
                                            {
                                                oResult.Success = false;
                                                oResult.Message = "More than one resource present in package";
                                                ex = true;
                                                filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                                message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                                filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                                tempTable.ImportRow(filesTable.Rows[index]);
                                                tempTable.AcceptChanges();
                                                string[] deletefiles = Directory.GetFiles(outputPath);
                                                foreach (string file in deletefiles)
                                                {
                                                    File.Delete(file);
                                                }
                                                if (Directory.Exists(outputPath))
                                                {
                                                    Directory.Delete(outputPath);
                                                }
                                                localFileTable.Rows.Clear();
                                            }
                                            else
                                            {
                                                // Each file matching the first one's extension sets
                                                // Success again. With no mismatch, Success is true
                                                // when signing starts.
                                                oResult.Success = true;
                                                ex = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The nested folder exists but is empty. The archive row is
                                    // marked Failed and nothing is signed.
                                    oResult.Success = false;
                                    oResult.Message = "Something went wrong while decompressing the file";
                                    ex = true;
                                    filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                    message.DisplayMessage = "Something went wrong while decompressing the file.";
                                    filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                    tempTable.ImportRow(filesTable.Rows[index]);
                                    tempTable.AcceptChanges();
                                }
                            }
                            else
                            {
                                // No top-level files and no nested folder named after TableName.
                                oResult.Success = false;
                                oResult.Message = "Something went wrong while decompressing the file";
                                ex = true;
                                filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                message.DisplayMessage = "Something went wrong while decompressing the file.";
                                filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                tempTable.ImportRow(filesTable.Rows[index]);
                                tempTable.AcceptChanges();
                                // The outer folder is removed with whatever was unpacked into it.
                                if (Directory.Exists(path))
                                {
                                    Directory.Delete(path, true);
                                }
                            }
                        }
                        else
                        {
                            // The usual layout: files unpacked straight into the archive's folder.
                            foreach (string fe in files)//first files
                            {
                                localFileTable.NewRow();
                                localFileTable.Rows.Add(new object[] { fe });
                            }

                            if (localFileTable.Rows.Count >= 1)//first file
                            {
                                // Collects header failures across all files and lines instead of
                                // stopping at the first. Each failure overwrites the message, so
                                // the last failing check's text is the one kept.
                                bool checkForHeader = false;
                                for (int count = 0; count < localFileTable.Rows.Count; count++)        
                                {
                                    // ReadFileData supplies the text whose lines are checked. The
                                    // ReadAllText result is used only for the emptiness test
                                    // below.
                                    string fileData = GenericFunctions.ReadFileData(localFileTable.Rows[count][0].ToString());
                                    string senderInfo = string.Empty;
                                    string fileText = File.ReadAllText(localFileTable.Rows[count][0].ToString());
                                    // An empty unpacked file rejects the whole archive, and
                                    // every file unpacked from it is removed with its folder.
                                    if (fileText == string.Empty)
                                    {
                                        foreach (string file in Directory.GetFiles(outputPath)) File.Delete(file);
                                        Directory.Delete(outputPath);
                                        oResult.Message = "File Doesn't Contain Any Records";
                                        filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                        message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                        manager.LogsAddedMethod(null, new UsableEventArgs(message));
                                        filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                        ex = true;
                                        fileErrorOccured = true;
                                        tempTable.ImportRow(filesTable.Rows[index]);
                                        tempTable.AcceptChanges();
                                        break;
                                    }
                                    // Every non-empty line is checked, not only the first. With
                                    // Environment.NewLine as "\r\n", arrHeader[0] is the whole
                                    // line. A line such as {1:A}{2:B}{3:C} splits on '}' into
                                    // three parts, and the second part gives senderInfo.
                                    string[] arrNewLineSplit = fileData.Trim().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string str in arrNewLineSplit)
                                    {
                                        string[] arrHeader = str.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                                        string valueHeader = arrHeader[0];
                                        string[] arrFileHeader = valueHeader.Split(new char[] { '}' }, StringSplitOptions.RemoveEmptyEntries);
                                        if (arrFileHeader.Length >= 3)
                                        {
                                            // The sender is taken from the second brace-delimited
                                            // part, after RemoveSpecialChar and trimming.
                                            senderInfo = GenericFunctions.RemoveSpecialChar(arrFileHeader[1]).Trim();
                                            if (senderInfo == string.Empty)
                                            {
                                                oResult.Success = false;
                                                oResult.Message = "File already exists and provision for updation of existing file is currently not available.";
                                                ex = true;
                                                filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                                message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                                filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                                checkForHeader = true;
                                            }
                                            // The sender must be found in the licensed sender
                                            // list. An empty sender also reaches this check, so
                                            // both messages can be set for one line, and the later
                                            // one stays.
                                            if (!(Navigator.Common.LicenseConstants.Instance.SenderInfo.Contains(senderInfo)))
                                            {
                                                oResult.Success = false;
                                                oResult.Message = "Trade Agreement expired with Remitting Sender";
                                                ex = true;
                                                filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                                message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                                filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                                checkForHeader = true;
                                            }

                                        }
                                        else
                                        {
                                            oResult.Success = false;
                                            oResult.Message = "SenderCode is not found in the file header";
                                            ex = true;
                                            filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                            message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                            filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                            // A line without enough header parts stops checking
                                            // this file and rejects the archive like a bad sender.
                                            checkForHeader = true;
                                            break;
                                        }
                                    }
                                }
                                // Cleanup for a header failure runs once, after every file has
                                // been checked. The archive row is imported as Failed and the rows
                                // are cleared, so nothing from this archive is signed.
                                if (checkForHeader)
                                {
                                    tempTable.ImportRow(filesTable.Rows[index]);
                                    tempTable.AcceptChanges();
                                    //# start, Stop unzipping Process
                                    string[] deletefiles = Directory.GetFiles(outputPath);
                                    foreach (string file in deletefiles)
                                    {
                                        File.Delete(file);
                                    }
                                    if (Directory.Exists(outputPath))
                                    {
                                        Directory.Delete(outputPath);
                                    }
                                    // # End, Stop unzipping Process
                                    localFileTable.Rows.Clear();
                                }
                                // After an empty file, the archive's folder is already deleted and
                                // its row is already Failed. The loop moves on to the next
                                // archive.
                                if (fileErrorOccured)
                                {
                                    continue;
                                }
                            }

                            // Applies the same archived-marker rule as for nested files. There is
                            // no break here, but clearing the rows ends the loop.
                            if (localFileTable.Rows.Count >= 1)
                            {
                                for (int count = 0; count < localFileTable.Rows.Count; count++)
                                {
                                    if (localFileTable.Rows[count][0].ToString().Contains("497Archived"))
                                    {
                                        oResult.Success = false;
                                        oResult.Message = "File is Archived and can't be decompressed";
                                        ex = true;
                                        filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                        message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                        filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                        tempTable.ImportRow(filesTable.Rows[index]);
                                        tempTable.AcceptChanges();
                                        string[] deletefiles = Directory.GetFiles(outputPath);
                                        foreach (string file in deletefiles)
                                        {
                                            File.Delete(file);
                                        }
                                        if (Directory.Exists(outputPath))
                                        {
                                            Directory.Delete(outputPath);
                                        }
                                        localFileTable.Rows.Clear();
                                    }
                                }
                            }
                        }
                        // Only archives whose rows survived every check reach signing. Refused
                        // archives keep only their Failed row in tempTable.
                        if (1 <= localFileTable.Rows.Count)
                        {
                            for (int count = 0; count < localFileTable.Rows.Count; count++)
                            {
                                // Success and ex are reset for each file. Without
                                // fileErrorOccured, the summary below reflects only how the last
                                // file ended.
                                oResult.Success = true;
                                ex = false;
                                string fn = localFileTable.Rows[count][0].ToString();
                                extension = Path.GetExtension(fn);

                                if (DoSplit)
                                {
                                    // # start, Spliting Fuction
                                    Dictionary<String, List<MessageBase>> list = new Dictionary<String, List<MessageBase>>();

                                    try
                                    {
                                        // Splits the file's text into message lists grouped by a
                                        // type key. Any exception here refuses the archive through
                                        // the catch below.
                                        list = Convertor.SpilFiles(GenericFunctions.ReadFileData(fn), false);
                                    }
                                    catch (Exception splitException)
                                    {
                                        oResult.Success = false;
                                        oResult.Message = splitException.Message;
                                        localFileTable.Rows[count]["DECRYPT_MESSAGE"] = oResult.Message;
                                        message.DisplayMessage = localFileTable.Rows[count]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                        manager.LogsAddedMethod(null, new UsableEventArgs(message));
                                        localFileTable.Rows[count]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                        ex = true;
                                        tempTable.ImportRow(localFileTable.Rows[count]);
                                        tempTable.AcceptChanges();
                                        ex = true;
                                        //# start, Stop Unzipping Proccess
                                        string[] deletefiles = Directory.GetFiles(outputPath);
                                        foreach (string file in deletefiles)
                                        {
                                            File.Delete(file);
                                        }
                                        if (Directory.Exists(outputPath))
                                        {
                                            Directory.Delete(outputPath);
                                        }
                                        if (Directory.Exists(path))
                                        {
                                            Directory.Delete(path);
                                        }
                                        // Setting count and breaking ends the file loop, so the
                                        // remaining files are not signed. fileErrorOccured stays
                                        // false, so the summary relies on Success being false and
                                        // writes the generic error message.
                                        count = localFileTable.Rows.Count;//can be used to break the loop
                                        break;
                                        // # End, Stop Unzipping Proccess
                                    }

                                    // An empty split marks failure and moves on to the next
                                    // unpacked file. The archive is then refused, whatever the
                                    // later files give.
                                    if (list.Count <= 0)
                                    {
                                        oResult.Success = false;
                                        oResult.Message = "File doesn't contain any records";
                                        ex = true;
                                        fileErrorOccured = true;
                                        continue;
                                    }

                                    // Once a piece fails, the next key is not processed.
                                    foreach (string fileType in list.Keys)
                                    {
                                        if (!oResult.Success)
                                            break;
                                        List<MessageBase> messagesList = list[fileType];
                                        // start is 1-based, and every 50th message closes a piece.
                                        // With 120 messages the pieces hold 1–50, 51–100 and
                                        // 101–120, three in all. With exactly 100 there are two,
                                        // and a key with an empty list gives none.
                                        int start = 1;
                                        int filecount = 0;
                                        string temp = string.Empty;
                                        while (start <= messagesList.Count)
                                        {
                                            temp = string.Empty;
                                            for (; start <= messagesList.Count; ++start)
                                            {
                                                temp += messagesList[start - 1].FileContent + Environment.NewLine;
                                                int reminder;
                                                Math.DivRem(start, 50, out reminder);
                                                if (reminder == 0)
                                                {
                                                    ++start;
                                                    break;
                                                }
                                            }
                                            // Each piece is named from its type key with a
                                            // timestamp plus the source file's extension.
                                            // WriteInCompressedSplitedFile then swaps that ending
                                            // for OutExtension.
                                            string fileName = outputPath + @"\" + GenericFunctions.GetFileNameWithTimeStamp(fileType) + extension;
                                            filecount++;
                                            try
                                            {
                                                WriteInCompressedSplitedFile(CompressionUtility, Path.GetFileName(fileName), temp, Path.GetDirectoryName(fileName), OutExtension, ref oResult);
                                                // The rows are added with the piece path in column 0
                                                // before the status is known. Their message and
                                                // status are filled in just below from the oResult
                                                // the write left.
                                                splitTable.NewRow();
                                                splitTable.Rows.Add(new object[] { fileName });
                                                tempTable.NewRow();
                                                tempTable.Rows.Add(new object[] { fileName });
                                                if (oResult.Success)
                                                {
                                                    splitTable.Rows[splitTable.Rows.Count - 1]["DECRYPT_MESSAGE"] = "Resource file unzipped successfully";
                                                    message.DisplayMessage = splitTable.Rows[splitTable.Rows.Count - 1]["FULL_FILE_PATH_"].ToString() + " Message : Resource file unzipped successfully";
                                                    splitTable.Rows[splitTable.Rows.Count - 1]["STATUS_FLAG"] = DataTypes.StatusFlag.Signed;
                                                    tempTable.Rows[tempTable.Rows.Count - 1]["DECRYPT_MESSAGE"] = "Resource file unzipped successfully";
                                                    message.DisplayMessage = tempTable.Rows[tempTable.Rows.Count - 1]["FULL_FILE_PATH_"].ToString() + " Message : Resource file unzipped successfully";
                                                    tempTable.Rows[tempTable.Rows.Count - 1]["STATUS_FLAG"] = DataTypes.StatusFlag.Signed;
                                                }
                                                else
                                                {
                                                    splitTable.Rows[splitTable.Rows.Count - 1]["DECRYPT_MESSAGE"] = oResult.Message;
                                                    message.DisplayMessage = splitTable.Rows[splitTable.Rows.Count - 1]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                                    manager.LogsAddedMethod(null, new UsableEventArgs(message));
                                                    splitTable.Rows[splitTable.Rows.Count - 1]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                                    ex = true;
                                                    fileErrorOccured = true;
                                                    tempTable.Rows[tempTable.Rows.Count - 1]["DECRYPT_MESSAGE"] = oResult.Message;
                                                    message.DisplayMessage = tempTable.Rows[tempTable.Rows.Count - 1]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                                    tempTable.Rows[tempTable.Rows.Count - 1]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                                }
                                            }
                                            catch (Exception exp)
                                            {
                                                // An exception from the write leaves no row for that
                                                // piece. The remaining chunks of the current key are
                                                // still tried, and the key loop stops at the next
                                                // key.
                                                oResult.Success = false;
                                                oResult.Message = exp.Message;
                                                ex = true;
                                            }
                                        }
                                    }
                                    // # End, Spliting Function
                                }
                                else
                                {
                                    //non spliting
                                    string fileContent = GenericFunctions.ReadFileData(fn);
                                    string fileName = Path.GetFileName(fn);
                                    try
                                    {
                                        WriteInCompressedSplitedFile(CompressionUtility, fileName, fileContent, outputPath, OutExtension, ref oResult);
                                        if (oResult.Success)
                                        {
                                            localFileTable.Rows[count]["DECRYPT_MESSAGE"] = "Resource file unzipped successfully";
                                            message.DisplayMessage = localFileTable.Rows[count]["FULL_FILE_PATH_"].ToString() + " Message : Resource file unzipped successfully";
                                            localFileTable.Rows[count]["STATUS_FLAG"] = DataTypes.StatusFlag.Signed;
                                            // The per-file row is imported only after its status
                                            // and message are set, so the copy in tempTable
                                            // carries them.
                                            tempTable.ImportRow(localFileTable.Rows[count]);
                                            tempTable.AcceptChanges();
                                        }
                                        else
                                        {
                                            localFileTable.Rows[count]["DECRYPT_MESSAGE"] = oResult.Message;
                                            message.DisplayMessage = localFileTable.Rows[count]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                            manager.LogsAddedMethod(null, new UsableEventArgs(message));
                                            localFileTable.Rows[count]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                            ex = true;
                                            fileErrorOccured = true;
                                            tempTable.ImportRow(localFileTable.Rows[count]);
                                            tempTable.AcceptChanges();
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        // A thrown exception does not set fileErrorOccured. The
                                        // summary falls to the Success-false branch instead.
                                        oResult.Success = false;
                                        oResult.Message = exp.Message;
                                        localFileTable.Rows[count]["DECRYPT_MESSAGE"] = oResult.Message;
                                        message.DisplayMessage = localFileTable.Rows[count]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                        manager.LogsAddedMethod(null, new UsableEventArgs(message));
                                        localFileTable.Rows[count]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                        ex = true;
                                        tempTable.ImportRow(localFileTable.Rows[count]);
                                        tempTable.AcceptChanges();
                                    }
                                }
                            }

                            // The summary row for the archive is written last. Its message depends
                            // on whether any split or write failed and on Success as left by the
                            // last step.
                            if (fileErrorOccured)
                            {
                                oResult.Message = "Error encountered, Cannot share files due to therror encountered";
                                filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                manager.LogsAddedMethod(null, new UsableEventArgs(message));
                                filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                ex = true;
                                tempTable.ImportRow(filesTable.Rows[index]);
                                tempTable.AcceptChanges();
                            }
                            else
                            {
                                // Success here is whatever the last signed file or piece left.
                                if (oResult.Success)
                                {
                                    oResult.Message = "Resource file unzipped successfully";
                                    filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                    message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : Resource file unzipped successfully";
                                    filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Signed;
                                    tempTable.ImportRow(filesTable.Rows[index]);
                                    tempTable.AcceptChanges();
                                }
                                else
                                {
                                    oResult.Message = "An Error occured, Please check the logs window";
                                    filesTable.Rows[index]["DECRYPT_MESSAGE"] = oResult.Message;
                                    message.DisplayMessage = filesTable.Rows[index]["FULL_FILE_PATH_"].ToString() + " Message : " + oResult.Message;
                                    manager.LogsAddedMethod(null, new UsableEventArgs(message));
                                    filesTable.Rows[index]["STATUS_FLAG"] = DataTypes.StatusFlag.Failed;
                                    ex = true;
                                    tempTable.ImportRow(filesTable.Rows[index]);
                                    tempTable.AcceptChanges();
                                }

                                // The package is built and the working folder removed only when no
                                // step failed. Otherwise the unpacked and signed files stay in the
                                // folder.
                                if (!ex)
                                {
                                    // No separator is added, so for the folder D:\out\pay.file the
                                    // package is D:\out\pay.fileOutput.zip. It sits beside the
                                    // folder, and deleting the folder below does not remove it.
                                    string zipPath = outputPath + "Output.zip";
                                    CompressionUtility.ZipFileName = zipPath;
                                    CompressionUtility.PreservePath = false;
                                    if (File.Exists(zipPath))
                                    {
                                        File.Delete(zipPath);
                                    }
                                    // This zips every file queued for this archive.
                                    CompressionUtility.Zip();

                                    //delete the files located in outputpath
                                    foreach (string fe in Directory.GetFiles(outputPath))
                                    {
                                        if (File.Exists(fe))
                                        {
                                            File.Delete(fe);
                                        }
                                    }
                                    //delete the directory if it exists
                                    if (Directory.Exists(outputPath))
                                    {
                                        Directory.Delete(outputPath);
                                    }
                                }
                                // Overwritten for every archive that reaches this point, so the
                                // caller's Success and Message describe only the last one.
                                if (ex)
                                {
                                    oResult.Success = false;
                                    oResult.Message = "Cannot process the files";
                                }
                                else
                                {
                                    oResult.Success = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An unexpected exception ends the whole run, so later archives are not processed.
                // Rows already in tempTable are still returned.
                oResult.Success = false;
                oResult.Message = "Error while processing the Extraction and signing";
                ex = true;
            }
            finally
            {
                // Only drops the references. The result is still set and returned below.
                CompressionUtility = null;
                UnzipUtility = null;
            }

            // tempTable holds archive rows and per-file rows in processing order.
            oResult.Obj = tempTable;

            return oResult;
        }
        /// <summary>
        /// Signs fileContent, writes it under a name ending in OutExtension in outputPath, writes
        /// its signature file, and queues both on the compressor. The outcome comes back only
        /// through oResult. Exceptions from the two file writes are caught here, while anything
        /// SignFile or AddFilesToProcess throws goes to the caller's try.
        /// </summary>
        void WriteInCompressedSplitedFile(XCeedCompressor compressor,string fileName, string fileContent, string outputPath, string OutExtension, ref OperationResult oResult)
        {
            string signature = string.Empty;
            string originalFileName = fileName;
            string extension = Path.GetExtension(fileName);
            // Only the ending is changed: with ".txt" and ".sgn", "a.txt.txt" becomes "a.txt.sgn",
            // and "a" becomes "a.sgn".
            fileName = fileName.Substring(0, fileName.Length - extension.Length) + OutExtension;
            // Only the exact return text "Success" counts as signed. The signature comes back
            // through the ref argument, and any other return text becomes the failure message.
            string signResult = VerifySignature.SignFile(fileContent, Configuration.Instance.SerialNo, ref signature);

            if (signResult == "Success")
            {
                fileName = outputPath + @"\" + fileName;
                try
                {
                    // The content is written unchanged, and the signature is kept in a separate
                    // file.
                    Navigator.Common.GenericFunctions.WriteFileData(fileName, fileContent);
                }
                catch (Exception e)
                {
                    oResult.Success = false;
                    oResult.Message = e.Message;
                    return;
                }

                // The file is queued only after it is written. A failed write returns before
                // anything is added to the compressor.
                compressor.AddFilesToProcess(fileName);

                // The signature file's path is derived from the signed file's path by
                // GetDownloadSignatureFilePath.
                string signatureFilePath = Navigator.Common.GenericFunctions.GetDownloadSignatureFilePath(fileName);
                try
                {
                    Navigator.Common.GenericFunctions.WriteFileData(signatureFilePath, signature);
                }
                catch (Exception e)
                {
                    oResult.Success = false;
                    oResult.Message = e.Message;
                    return;
                }

                compressor.AddFilesToProcess(signatureFilePath);
                oResult.Success = true;
                oResult.Message = "File signed successfully";

                // Without splitting, this removes the unpacked original: a.txt is dropped once
                // a.sgn is written. For split pieces no file has the original name, so nothing is
                // deleted. When OutExtension equals the old ending the paths match, and the file
                // just written is kept.
                originalFileName = outputPath + @"\" + originalFileName;
                if (originalFileName != fileName && File.Exists(originalFileName))
                {
                    File.Delete(originalFileName);
                }
                // Same rule for a signature file that belongs to the original name.
                string originalSignatureFilePath = Navigator.Common.GenericFunctions.GetDownloadSignatureFilePath(originalFileName);
                if (originalSignatureFilePath != signatureFilePath && File.Exists(originalSignatureFilePath))
                {
                    File.Delete(originalSignatureFilePath);
                }
            }
            else
            {
                oResult.Success = false;
                // When both the content and the returned signature are empty, the file is reported
                // as having no records. Otherwise the signer's own text is passed on.
                if (fileContent == string.Empty && signature == string.Empty)
                {
                    oResult.Message = "File doesnot Contain Any Records";
                }
                else
                {
                    oResult.Message = signResult;
                }
            }
            return;
        }
    }
}
