/*
 * Tests of the uploader's pass over the upload folder, with the upload URL pointing at a free
 * local port where no server is started. Without a subscription the pass logs one FAILURE and
 * leaves the folder and the history untouched. With UploadSplittedFiles, each of four refused
 * files is moved into the history tree, a FAILURE log ends with its path, and no log carries an
 * exception.
 */
using System.IO;
using System.Linq;
using DataTypes;
using Navigator.Common;
using Xunit;
using LogMessageType = Navigator.Common.STPConstants.LogMessageType;

namespace Navigator.Tests
{
    public class UploadTests : TestBase
    {
        private readonly string upload;
        private readonly string history;

        public UploadTests()
        {
            upload = Path.Combine(Folder, "upload");
            history = Path.Combine(Folder, "history");
            Directory.CreateDirectory(upload);
            Directory.CreateDirectory(Path.Combine(Folder, "split"));
            Configuration.Instance.UploadFolder = upload;
            Configuration.Instance.UploadHistoryFolder = Path.Combine(history, "h");
            Configuration.Instance.SplitFolder = Path.Combine(Folder, "split");
            Configuration.Instance.ZipUpload = false;
            // FreePort releases the port it finds and no portal is started here, so nothing is
            // expected to answer this URL.
            LicenseConstants.Instance.UploadPortalURL = "http://127.0.0.1:" + FreePort() + "/upload";
        }

        [Fact]
        public void WithoutSubscriptionTheUploaderRefusesAndTouchesNothing()
        {
            string file = Write("upload/a.csv", "x");

            var logs = RunOnce(new Manager().Uploader);

            Assert.Equal(LogMessageType.FAILURE, Assert.Single(logs).LogMessageType);
            Assert.True(File.Exists(file));
            // The history folder is never created, so no file was moved.
            Assert.False(Directory.Exists(history));
        }

        [Fact]
        public void OversizeFilesAreMovedAsideUnsentAndAFileWithoutHeaderIsRefused()
        {
            LicenseConstants.Instance.SubscribedFunctionality = NavigatorFunctionality.UploadSplittedFiles;
            string[] files =
            {
                // A header of two parts; the header marker is hidden, and its stand-in gives 6188.
                Write("upload/a.csv", "6188}S1"),
                Write("upload/big.txt", new string('x', 2097153)),
                Write("upload/many.csv", string.Concat(Enumerable.Repeat("entry~", 51))),
                Write("upload/noheader.csv", "plain text\r\n{Invoice}S1}R1}f}-}"),
            };

            var logs = RunOnce(new Manager().Uploader);

            Assert.Empty(Directory.GetFiles(upload));
            foreach (string file in files)
            {
                // Searched through all subfolders, since the history folder is set to the
                // subfolder "h".
                Assert.Single(Directory.GetFiles(history, Path.GetFileName(file), SearchOption.AllDirectories));
                Assert.Contains(logs, log => log.LogMessageType == LogMessageType.FAILURE && log.DisplayMessage.EndsWith(file));
            }
            // Every refusal must be logged as a message, with no exception attached.
            Assert.DoesNotContain(logs, log => log.Exception != null);
        }
    }
}
