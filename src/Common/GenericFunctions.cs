using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Navigator.Common
{
    /// <summary>
    /// File and text helpers of the handlers. Paths may hold '\' as well as '/'.
    /// </summary>
    public static class GenericFunctions
    {
        private static readonly char[] Separators = { '\\', '/' };
        private static readonly object LogLock = new object();

        public static string GetFileName(string filePath)
        {
            return filePath.Substring(filePath.LastIndexOfAny(Separators) + 1);
        }

        public static long GetFileSize(string filePath)
        {
            return new FileInfo(filePath).Length;
        }

        public static string ReadFileData(string filePath)
        {
            return File.ReadAllText(filePath);
        }

        public static bool WriteFileData(string filePath, string data)
        {
            File.WriteAllText(filePath, data);
            return true;
        }

        /// <summary>Writes count bytes of data, from offset on, to a new file.</summary>
        public static bool WriteFileData(string filePath, byte[] data, int offset, int count)
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                stream.Write(data, offset, count);
            }
            return true;
        }

        /// <summary>
        /// Moves a file into a folder under the given name. The folder is made if missing, and an
        /// older file of that name there is replaced.
        /// </summary>
        public static void MoveFile(string folder, string filePath, string fileName)
        {
            string target = Path.Combine(GetFolderPath(folder), fileName);
            if (File.Exists(target))
            {
                File.Delete(target);
            }
            File.Move(filePath, target);
        }

        /// <summary>The folder path, made if it is missing.</summary>
        public static string GetFolderPath(string folder)
        {
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The path of the signature file beside a file.</summary>
        public static string GetDownloadSignatureFilePath(string filePath)
        {
            return filePath + ".sig";
        }

        public static string GetFileNameWithTimeStamp(string fileName)
        {
            return fileName + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// The type of the first message in a text ("{Invoice}..." gives "Invoice"), or "" when
        /// the text holds none.
        /// </summary>
        public static string GetMessageType(string text)
        {
            foreach (string line in Convertor.Lines(text))
            {
                string trimmed = line.Trim();
                if (trimmed.StartsWith("{"))
                {
                    return trimmed.Substring(1).Split('}')[0].Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>The text with only its letters and digits.</summary>
        public static string RemoveSpecialChar(string text)
        {
            return new string(text.Where(char.IsLetterOrDigit).ToArray());
        }

        public static bool IsValidSender(string sender)
        {
            return LicenseConstants.Instance.SenderInfo.Contains(sender);
        }

        public static string RemoveBlankEntries(string text)
        {
            return string.Join("\r\n", Convertor.Lines(text));
        }

        /// <summary>Drops the empty fields of each message: "{A}S}R}}f}-}" gives "{A}S}R}f}-}".</summary>
        public static string RemoveEmptySequence(string text)
        {
            return string.Join("\r\n", text.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(line =>
                string.Join("}", line.Split('}').Where(field => field.Trim().Length > 0)) + (line.EndsWith("}") ? "}" : string.Empty)));
        }

        /// <summary>
        /// Writes the messages to a file, one a line, and records source as the file's source in
        /// CSVDetailHash.
        /// </summary>
        public static void SplitMessages(string filePath, List<MessageBase> messages, string source)
        {
            File.WriteAllText(filePath, string.Join("\r\n", messages.Select(message => message.FileContent)));
            CSVDetailHash.Instance.CSVDetailsHash[GetFileName(filePath)] = source;
        }

        /// <summary>Appends a line to Navigator.log beside the program.</summary>
        public static void WriteLog(string type, string time, string module, string className, string method, string message)
        {
            string line = string.Join(" | ", type, time, module, className, method, message) + Environment.NewLine;
            lock (LogLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Navigator.log"), line);
            }
        }
    }
}
