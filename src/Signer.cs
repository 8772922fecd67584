using System;
using Navigator.Common;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Common;

namespace Navigator
{
    public class Signer
    {
        /// <summary>
        /// Cosntructor to initialize the parameters
        /// </summary>
        /// <param name="doZip">whether the output result will be compressed using Zip.</param>
        /// <param name="doSplit">whether the output result will be splitted into multiple files.</param>
        public Signer(bool doZip, bool doSplit)
        {
            this.DoZip = doZip;
            this.DoSplit = doSplit;
        }
        /// <summary>
        /// gets or sets whether the output result will be compressed using Zip.
        /// </summary>
        public bool DoZip { get; set; }
        /// <summary>
        /// gets or sets whether the output result will be splitted into multiple files.
        /// </summary>
        public bool DoSplit { get; set; }
        /// <summary>
        /// Method to Read the files' path from a DataTable and try to sign the files.
        /// Every row which has not been processed yet is read from its path and signed.
        /// The status and the message of each row are updated and a log entry is raised per file.
        /// The method can also Split the files into their messages and Compress the output.
        /// </summary>
        /// <param name="filesTable">DataTable with file paths</param>
        /// <param name="outputPath">Directory where the result files will be placed</param>
        /// <param name="manager">Log manager instance to keep customer updated via logs</param>
        /// <returns>Operation result containing the success flag and message if any error occurs</returns>
        public IOperationResult Sign(DataTable filesTable, string outputPath, Manager manager)
        {
            XCeedCompressor compressor = new XCeedCompressor();
            compressor.PreservePath = false;
            LogsMessage logMessage = new LogsMessage();
            logMessage.LogMessageType = Navigator.Common.STPConstants.LogMessageType.Information;
            OperationResult result = new OperationResult(true);
            result.Message = "No files available for signing.";
            string extension = Constants.ExtensionXML;
            bool errorOccured = false;
            for (int row = 0; row < filesTable.Rows.Count; row++)
            {
                // Reset for each row so an earlier row's failure does not mark this one.
                // errorOccured keeps the batch-wide failure.
                result.Success = true;
                // A null Status counts as pending. Any other status is skipped.
                if (filesTable.Rows[row]["Status"] != DBNull.Value && (DataTypes.StatusFlag)filesTable.Rows[row]["Status"] != DataTypes.StatusFlag.Pending)
                {
                    continue;
                }
                string inputFilePath = filesTable.Rows[row][Constants.PathColumnName].ToString();
                // Taken per row, so split output keeps the input file's extension.
                extension = Path.GetExtension(inputFilePath);
                if (this.DoSplit)
                {
                    Dictionary<string, List<MessageBase>> spilFileBase = new Dictionary<string, List<MessageBase>>();
                    try
                    {
                        spilFileBase = Convertor.SpilFiles(GenericFunctions.ReadFileData(inputFilePath));
                    }
                    catch (Exception ex)
                    {
                        result.Success = false;
                        result.Message = ex.Message;
                        errorOccured = true;
                    }
                    // Only reported when splitting did not already fail, so the exception message
                    // is kept.
                    if (spilFileBase.Count <= 0 && result.Success)
                    {
                        result.Success = false;
                        result.Message = "The file does not contain any message which can be signed.";
                        errorOccured = true;
                    }

                    int fileCount = 1;
                    int spilNoCount = 0;
                    string signatureFileContent = string.Empty;

                    foreach (string fileName in spilFileBase.Keys)
                    {
                        // Once a group fails, the remaining groups of this file are not signed.
                        if (result.Success == false) { break; }
                        List<MessageBase> listMessageBase = spilFileBase[fileName];
                        fileCount = 1;
                        spilNoCount = 0;
                        signatureFileContent = string.Empty;
                        // A failed chunk ends the group, so a later chunk cannot clear its failure.
                        while (fileCount <= listMessageBase.Count && result.Success)
                        {
                            signatureFileContent = string.Empty;
                            // Groups messages into chunks of Configuration.Instance.SplitMessage.
                            // The break skips the for increment, so fileCount is advanced by hand
                            // to start the next chunk. With 5 messages and SplitMessage 2 the
                            // chunks are 1-2, 3-4 and 5.
                            for (; fileCount <= listMessageBase.Count; fileCount++)
                            {
                                signatureFileContent = signatureFileContent + listMessageBase[fileCount - 1].FileContent + Environment.NewLine;

                                int mod;
                                Math.DivRem(fileCount, Configuration.Instance.SplitMessage, out mod);
                                if (mod == 0) { fileCount++; break; }
                            }
                            string spilNo = string.Empty;
                            // The first chunk of a group has no suffix and later ones get _1, _2
                            // and so on. This keeps names unique when several chunks share a
                            // timestamped name.
                            if (spilNoCount > 0)
                            {
                                spilNo = "_" + spilNoCount.ToString();
                            }
                            string filePath = outputPath + Constants.BackSlashChar + Path.GetFileNameWithoutExtension(inputFilePath) + "_" + GenericFunctions.GetFileNameWithTimeStamp(fileName) + spilNo + extension;
                            spilNoCount++;

                            try
                            {
                                this.SignFile(compressor, Path.GetFileName(filePath), signatureFileContent, Path.GetDirectoryName(filePath), ref result);

                            }
                            catch (Exception ex)
                            {
                                result.Success = false;
                                result.Message = ex.Message;
                                errorOccured = true;
                            }
                        }
                    }
                }
                else
                {
                    // In this branch the whole file is signed as one unit under its original name.
                    try
                    {
                        string signatureFileContent = GenericFunctions.ReadFileData(inputFilePath);
                        string signatureFilePath = Path.GetFileName(inputFilePath);
                        SignFile(compressor, signatureFilePath, signatureFileContent, outputPath, ref result);

                    }
                    catch (Exception ex)
                    {
                        result.Success = false;
                        result.Message = ex.Message;
                        errorOccured = true;
                    }
                }
                if (result.Success == true)
                {
                    filesTable.Rows[row]["Message"] = "Signed successfully";
                    logMessage.DisplayMessage = "File: " + filesTable.Rows[row][Constants.PathColumnName] + ": Success";
                    manager.LogsAddedMethod(null, new UsableEventArgs(logMessage));
                    filesTable.Rows[row]["Status"] = DataTypes.StatusFlag.Signed;
                }
                else
                {
                    // The row keeps the failure text from the step that failed.
                    filesTable.Rows[row]["Message"] = result.Message;
                    logMessage.DisplayMessage = "File: " + filesTable.Rows[row][Constants.PathColumnName] + ": Failed" + result.Message;
                    manager.LogsAddedMethod(null, new UsableEventArgs(logMessage));
                    filesTable.Rows[row]["Status"] = DataTypes.StatusFlag.Failed;
                    errorOccured = true;
                }
            }

            // The package is built only when every pending row was signed. It contains the files
            // of all rows.
            if (this.DoZip && !errorOccured)
            {
                // The name comes from the last segment of outputPath. For example, C:\Out\Batch
                // gives C:\Out\Batch\Batch_<yyyy-MM-dd_HHmmss>_Package.ibsz.
                compressor.ZipFileName = outputPath + @"\" + outputPath.Remove(0, outputPath.LastIndexOf(@"\") + 1) + "_" + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + "_Package.ibsz";
                compressor.Zip();
            }

            if (errorOccured)
            {
                result.Success = false;
                // Replaces the per-row messages, which remain only in the table and the log.
                result.Message = "One or more files could not be signed.";
            }
            else
            {
                result.Success = true;
            }
            if (compressor != null)
            {
                compressor.Dispose();
            }
            compressor = null;
            return result;
        }

        /// <summary>
        /// Method to Sign the file with Signature Library
        /// </summary>
        /// <param name="compressor">Compressor to which the written files are added</param>
        /// <param name="filePath">Name of the target file to be written</param>
        /// <param name="signatureFileContent">Content which is to be signed and verified</param>
        /// <param name="outputPath">Directory where the result files will be placed</param>
        /// <param name="result">Operation resuly object to which the message will be related</param>
        private void SignFile(XCeedCompressor compressor, string filePath, string signatureFileContent, string outputPath, ref OperationResult result)
        {
            string gln = string.Empty;
            string returnMessage = string.Empty;
            // Every entry is checked before anything is signed, so one bad header throws and no
            // output file is written for this content. Entries are separated by "-}". The header
            // is an entry's first line, split on '}', and needs at least three parts.
            string[] entries = signatureFileContent.Trim().Split(new string[]
                        {
                            "-}"
                        }, StringSplitOptions.RemoveEmptyEntries);
            for (int entry = 0; entry < entries.Length; entry++)
            {
                string[] lines = entries[entry].Split(new string[]
                            {
                                Environment.NewLine
                            }, StringSplitOptions.RemoveEmptyEntries);
                string header = lines[0];
                string[] arr = header.Split(new char[]
                            {
                                '}'
                            }, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length < 3)
                    throw new Exception("parameters does not contains enough values as required");
                // The second header part is taken as the GLN. Only senders listed in
                // LicenseConstants.Instance.SenderInfo may be signed.
                gln = GenericFunctions.RemoveSpecialChar(arr[1]).Trim();
                if (gln == string.Empty)
                    throw new Exception("No valid GLN found in IBS file");
                if (!LicenseConstants.Instance.SenderInfo.Contains(gln))
                    throw new Exception("GLN in IBS is not subscribed to in the SFTP you are using. Please check the SFTP you are using");
            }

            // Only the exact string "Success" counts as signed. On success, returnMessage holds
            // the text written to the signature file.
            string signErrorCode = VerifySignature.SignFile(signatureFileContent, Configuration.Instance.SerialNo, ref returnMessage);
            if (signErrorCode != "Success")
            {
                result.Success = false;
                result.Message = signErrorCode;
                return;
            }

            // filePath arrives as a bare file name and is joined to the directory here.
            filePath = outputPath + @"\" + filePath;
            try
            {
                GenericFunctions.WriteFileData(filePath, signatureFileContent);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                return;
            }
            // Added to the zip only after the write succeeds. The signature file is added the same
            // way after its own write.
            compressor.AddFilesToProcess(filePath);

            string signatureFilePath = GenericFunctions.GetDownloadSignatureFilePath(filePath);
            try
            {
                GenericFunctions.WriteFileData(signatureFilePath, returnMessage);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                return;
            }
            compressor.AddFilesToProcess(signatureFilePath);

            result.Success = true;
            result.Message = "File signed successfully";
        }
    }
}
