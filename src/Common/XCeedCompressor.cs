/*
 * Zips a queue of file paths into one archive and unpacks an archive into a folder, using
 * System.IO.Compression. A caller sets ZipFileName, adds paths with AddFilesToProcess and then
 * calls Zip, or sets ZipFileName and UnZipFolderName and calls UnZip. The queue is the only state
 * carried between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Navigator.Common
{
    /// <summary>
    /// The program's zip wrapper: queued files are written into ZipFileName by Zip, and UnZip
    /// extracts ZipFileName into UnZipFolderName.
    /// </summary>
    public class XCeedCompressor : IDisposable
    {
        /// <summary>
        /// Paths stay in the order added; a path added twice becomes two entries of the same name.
        /// </summary>
        private readonly List<string> filesToProcess = new List<string>();

        public string ZipFileName { get; set; }
        public string UnZipFolderName { get; set; }
        /// <summary>False stores each entry by its file name only.</summary>
        public bool PreservePath { get; set; }

        public void AddFilesToProcess(string filePath)
        {
            filesToProcess.Add(filePath);
        }

        /// <summary>Writes the queued files into ZipFileName, then empties the queue.</summary>
        public void Zip()
        {
            // FileMode.Create replaces any existing archive of that name.
            using (FileStream stream = new FileStream(ZipFileName, FileMode.Create))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (string filePath in filesToProcess)
                {
                    // With PreservePath, "\\data\in.csv" gives "data/in.csv"; without it,
                    // "in.csv", so same-named files from different folders get the same entry
                    // name.
                    string entryName = PreservePath ? filePath.Replace('\\', '/').TrimStart('/') : GenericFunctions.GetFileName(filePath);
                    ZipArchiveEntry entry = archive.CreateEntry(entryName);
                    using (Stream entryStream = entry.Open())
                    using (FileStream file = File.OpenRead(filePath))
                    {
                        file.CopyTo(entryStream);
                    }
                }
            }
            // If a file fails to open, the exception skips this line and the queue keeps its
            // paths.
            filesToProcess.Clear();
        }

        /// <summary>Extracts ZipFileName into UnZipFolderName, keeping the entries' folders.</summary>
        public void UnZip()
        {
            using (ZipArchive archive = ZipFile.OpenRead(ZipFileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(UnZipFolderName, entry.FullName);
                    // The folder is made before the check below, so a folder entry (ending in '/',
                    // empty Name) still yields its folder.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (entry.Name.Length == 0)
                        continue;
                    using (Stream entryStream = entry.Open())
                    using (FileStream file = new FileStream(target, FileMode.Create))
                    {
                        entryStream.CopyTo(file);
                    }
                }
            }
        }

        public void Dispose()
        {
            // No streams stay open between calls, so disposing only empties the queue.
            filesToProcess.Clear();
        }
    }
}
