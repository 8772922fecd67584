/*
 * Tests of the downloader's single pass against the local portal, which serves a folder tree as
 * its queues. The constructor licenses the entity for three functions, points the download, inbox
 * and CSV URLs at that portal and sets the local download folder. Waiting places a file in a
 * portal queue folder with a fixed write time. The first test checks that files land in one folder
 * per day and message type, with an envelope beside each, and that every queue is emptied. The
 * second checks that a listed name of ".." is refused, left in its queue and never written
 * locally.
 */
using System;
using System.IO;
using System.Linq;
using DataTypes;
using Navigator.Common;
using Xunit;

namespace Navigator.Tests
{
    public class DownloadTests : TestBase
    {
        private readonly string portalRoot;
        private readonly string downloads;

        /// <summary>
        /// Each test gets its own temporary Folder, so the portal root and the download folder are
        /// fresh, and no download folder exists until the downloader makes one.
        /// </summary>
        public DownloadTests()
        {
            portalRoot = Path.Combine(Folder, "portal");
            downloads = Path.Combine(Folder, "download");
            string url = StartPortal(portalRoot);
            LicenseConstants licence = LicenseConstants.Instance;
            licence.EntityType = ENTITYTYPE.STU_2;
            licence.SubscribedFunctionality = NavigatorFunctionality.CSCOMPANY | NavigatorFunctionality.FORECASTVERIFICATION | NavigatorFunctionality.TRANSFERORDER;
            licence.DownloadPortalURL = url + "download";
            licence.InboxDownloadPortalURL = url + "inbox";
            licence.CSVDownloadPortalURL = url + "csv";
            Configuration.Instance.DownloadFolder = downloads;
            // The inbox and CSV files are later expected under "00010101", which is a DateTime of
            // zero ticks written as yyyyMMdd.
            Configuration.Instance.InboxDateTicks = 0;
            Configuration.Instance.DownloadInbox = true;
            Configuration.Instance.DownloadCSV = true;
        }

        /// <summary>
        /// Writes through Write under "portal", so the file sits in portalRoot; the fixed write
        /// time is what the test expects as the day folder "20260102".
        /// </summary>
        private void Waiting(string relativePath, string text)
        {
            File.SetLastWriteTime(Write(Path.Combine("portal", relativePath), text), new DateTime(2026, 1, 2, 10, 0, 0));
        }

        [Fact]
        public void DownloadPassSavesEveryWaitingFileAndAcknowledgesIt()
        {
            // Each message's first field after "{" is its type, and the test expects that type to
            // name the folder the file is saved in.
            Waiting("IFN515/a1.xml", "{Invoice}S1}R1}x}-}");
            Waiting("IFN515/a2.xml", "{CreditNote}S1}R1}y}-}");
            Waiting("IFN548/b1.xml", "{Entity}S1}R1}z}-}");
            Waiting("Inbox/n1.txt", "Notice one");
            Waiting("CSV/c1.csv", "Sender,Receiver\r\nS1,R1");

            var logs = RunOnce(new Manager().Downloader);

            string day = Path.Combine(downloads, "20260102");
            Assert.Equal("{Invoice}S1}R1}x}-}", File.ReadAllText(Path.Combine(day, "Invoice", "a1.xml")));
            // The envelope is named after the file's base name plus "_Envelope.xml", and it
            // records the original name.
            Assert.Contains("Name: a1.xml", File.ReadAllText(Path.Combine(day, "Invoice", "a1_Envelope.xml")));
            Assert.Equal("{CreditNote}S1}R1}y}-}", File.ReadAllText(Path.Combine(day, "CreditNote", "a2.xml")));
            Assert.True(File.Exists(Path.Combine(day, "CreditNote", "a2_Envelope.xml")));
            Assert.Equal("{Entity}S1}R1}z}-}", File.ReadAllText(Path.Combine(day, "Entity", "b1.xml")));
            Assert.True(File.Exists(Path.Combine(day, "Entity", "b1_Envelope.xml")));
            string first = Path.Combine(downloads, "00010101");
            Assert.Equal("Notice one", File.ReadAllText(Directory.GetFiles(Path.Combine(first, "Inbox")).Single()));
            Assert.Equal("Sender,Receiver\r\nS1,R1", File.ReadAllText(Directory.GetFiles(Path.Combine(first, "CSV")).Single()));
            // An empty queue folder afterwards shows each waiting file was acknowledged and so
            // removed from the portal.
            foreach (string waiting in new[] { "IFN515", "IFN548", "Inbox", "CSV" })
                Assert.Empty(Directory.GetFiles(Path.Combine(portalRoot, waiting)));
            Assert.Contains(logs, log => log.DisplayMessage.EndsWith("No of files are 0"));
            // IFN598 is empty: "No Files" is an empty queue, not an error.
            Assert.Contains(logs, log => log.DisplayMessage.Contains("No Files") && log.LogMessageType == STPConstants.LogMessageType.Hierarchy);
            Assert.DoesNotContain(logs, log => log.LogMessageType == STPConstants.LogMessageType.Error);
        }

        [Fact]
        public void ListedNameThatIsNotAPlainFileNameIsRefused()
        {
            // Listed as "ticks||..", which the downloader reads as the name "..".
            Waiting("IFN548/|..", "{Entity}S1}R1}z}-}");

            var logs = RunOnce(new Manager().Downloader);

            // The message must match exactly, with the name as read after the separator.
            Assert.Contains(logs, log => log.DisplayMessage == "Invalid file name : .." && log.LogMessageType == STPConstants.LogMessageType.Error);
            // The refused file stays queued, since nothing was acknowledged.
            Assert.Single(Directory.GetFiles(Path.Combine(portalRoot, "IFN548")));
            Assert.False(Directory.Exists(downloads));
        }
    }
}
