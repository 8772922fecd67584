using System;
using System.Collections.Generic;
using System.Linq;

namespace Navigator.Common
{
    /// <summary>
    /// One message: a line "{Type}Sender}Receiver}field}...}-}".
    /// </summary>
    public class MessageBase
    {
        public string FileContent { get; set; }
    }

    /// <summary>
    /// Reads message files and turns comma-separated files into messages.
    /// </summary>
    public static class Convertor
    {
        private static readonly string[] LineBreaks = { "\r\n", "\n" };

        /// <summary>The lines of a text, CRLF or LF, without the blank ones.</summary>
        internal static string[] Lines(string text)
        {
            return text.Split(LineBreaks, StringSplitOptions.None).Where(line => line.Trim().Length > 0).ToArray();
        }

        /// <summary>
        /// The messages of a text grouped by type, in file order. A line with fewer than three
        /// '}'-separated parts throws a FormatException when strict, and is skipped otherwise.
        /// </summary>
        public static Dictionary<string, List<MessageBase>> SpilFiles(string text, bool strict = true)
        {
            Dictionary<string, List<MessageBase>> messages = new Dictionary<string, List<MessageBase>>();
            foreach (string line in Lines(text))
            {
                string[] parts = line.Trim().Split(new[] { '}' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3)
                {
                    if (strict)
                        throw new FormatException("The line is not a message: " + line);
                    continue;
                }
                string type = parts[0].TrimStart('{').Trim();
                if (!messages.ContainsKey(type))
                    messages.Add(type, new List<MessageBase>());
                messages[type].Add(new MessageBase { FileContent = line.Trim() });
            }
            return messages;
        }

        /// <summary>
        /// True when the first line of a comma-separated file names its columns, the first two
        /// being the sender and the receiver. isValidCSV tells whether every later row has as
        /// many columns as that line.
        /// </summary>
        public static bool IsValidCSVHeader(string csv, string type, ref bool isValidCSV)
        {
            string[] lines = Lines(csv);
            isValidCSV = false;
            if (lines.Length == 0)
                return false;
            string[] columns = lines[0].Split(',').Select(column => column.Trim()).ToArray();
            if (columns.Length < 2 || columns.Any(column => column.Length == 0)
                || !columns[0].Equals("Sender", StringComparison.OrdinalIgnoreCase)
                || !columns[1].Equals("Receiver", StringComparison.OrdinalIgnoreCase))
                return false;
            isValidCSV = lines.Skip(1).All(line => line.Split(',').Length == columns.Length);
            return true;
        }

        /// <summary>
        /// Each data row of a comma-separated file as one message of the given type, one a line;
        /// an empty string when isValidCSV is false.
        /// </summary>
        public static string CreateFile(string csv, string type, bool isValidCSV)
        {
            if (!isValidCSV)
                return string.Empty;
            return string.Join("\r\n", Lines(csv).Skip(1).Select(line =>
                "{" + type + "}" + string.Join("}", line.Split(',').Select(field => field.Trim())) + "}-}"));
        }
    }
}
