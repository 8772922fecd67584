/*
 * Unit tests of smaller rules: a handler's start state, how Convertor splits text into messages
 * and turns CSV rows into messages, and how XCeedCompressor zips its queue and unzips with paths
 * flattened.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Navigator.Common;
using Xunit;

namespace Navigator.Tests
{
    public class RuleTests : TestBase
    {
        [Fact]
        public void HandlerInitializesOnlyFromStopped()
        {
            Ticker ticker = new Ticker();
            ticker.Initialize();
            // A second Initialize without a Stop in between must throw; after Stop the same Ticker
            // initializes again.
            Assert.ThrowsAny<Exception>(() => ticker.Initialize());
            ticker.Stop();
            ticker.Initialize();
        }

        [Fact]
        public void ConvertorGroupsMessagesByTypeAndStrictRefusesALineWithoutHeader()
        {
            // Blank lines are skipped, "\r\n" and "\n" both end a line, and the keys keep the
            // order in which each type first appears, so Invoice comes before Entity.
            var groups = Convertor.SpilFiles("{Invoice}S1}R1}a}-}\r\n\r\n{Entity}S1}R1}b}-}\n{Invoice}S2}R1}c}-}");
            Assert.Equal(new[] { "Invoice", "Entity" }, groups.Keys);
            Assert.Equal(new[] { "{Invoice}S1}R1}a}-}", "{Invoice}S2}R1}c}-}" }, groups["Invoice"].Select(message => message.FileContent));

            string text = "{Invoice}S1}R1}a}-}\r\nno header}here";
            // In the default strict mode a line with no "{Type}" header throws FormatException
            // naming that line; passing false drops the line and keeps the valid Invoice message.
            Assert.Contains("no header}here", Assert.Throws<FormatException>(() => Convertor.SpilFiles(text)).Message);
            Assert.Single(Convertor.SpilFiles(text, false)["Invoice"]);
        }

        [Fact]
        public void ConvertorTurnsTheRowsOfAValidCsvIntoMessages()
        {
            bool isValidCSV = false;
            string csv = "Sender,Receiver,Amount\r\nS1,R1,10\r\nS2,R2,20";
            Assert.True(Convertor.IsValidCSVHeader(csv, "Invoice", ref isValidCSV));
            Assert.True(isValidCSV);
            // Each data row becomes "{Type}" plus its fields joined by "}" plus "}-}": the row
            // "S1,R1,10" gives "{Invoice}S1}R1}10}-}", and rows are joined by "\r\n".
            Assert.Equal("{Invoice}S1}R1}10}-}\r\n{Invoice}S2}R2}20}-}", Convertor.CreateFile(csv, "Invoice", isValidCSV));

            // A row with fewer fields than the header still passes the header check but sets
            // isValidCSV to false, and CreateFile then returns an empty string.
            Assert.True(Convertor.IsValidCSVHeader("Sender,Receiver,Amount\r\nS1,R1", "Invoice", ref isValidCSV));
            Assert.False(isValidCSV);
            Assert.Equal("", Convertor.CreateFile("Sender,Receiver,Amount\r\nS1,R1", "Invoice", isValidCSV));
            // A single data line with no header row is refused outright.
            Assert.False(Convertor.IsValidCSVHeader("S1,R1,10", "Invoice", ref isValidCSV));
        }

        [Fact]
        public void CompressorUnZipGivesBackTheZippedFilesAndZipEmptiesTheQueue()
        {
            // With PreservePath false, in/sub/two.txt is unpacked straight into the output folder
            // beside one.txt.
            XCeedCompressor compressor = new XCeedCompressor { PreservePath = false, ZipFileName = Path.Combine(Folder, "a.zip") };
            compressor.AddFilesToProcess(Write("in/one.txt", "one"));
            compressor.AddFilesToProcess(Write("in/sub/two.txt", "two"));
            compressor.Zip();
            compressor.ZipFileName = Path.Combine(Folder, "b.zip");
            // Zip empties the queue of added files, so a second Zip with nothing new writes an
            // archive with no entries.
            compressor.Zip();

            using (ZipArchive second = ZipFile.OpenRead(compressor.ZipFileName))
                Assert.Empty(second.Entries);

            compressor.ZipFileName = Path.Combine(Folder, "a.zip");
            compressor.UnZipFolderName = Path.Combine(Folder, "out");
            compressor.UnZip();

            Assert.Equal(new[] { "one.txt", "two.txt" }, Directory.GetFiles(compressor.UnZipFolderName).Select(Path.GetFileName).OrderBy(name => name));
            Assert.Equal("two", File.ReadAllText(Path.Combine(compressor.UnZipFolderName, "two.txt")));
        }
    }
}
