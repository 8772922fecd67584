/*
 * Tests of Signer, which signs the pending files listed in a DataTable, and of ZipExtracter, which
 * unpacks archives listed in a table, signs their files and repacks them. SignerTests licenses
 * senders S1 and S2 and builds rows with a path, a Pending status and a message, then checks that
 * each file is split by message type into signed files and packaged, or that a failing row is
 * marked while the rows after it still sign. ZipExtracterTests builds archives from name and
 * content pairs and checks each row's STATUS_FLAG, 2 for success and 1 for refusal, and its
 * DECRYPT_MESSAGE.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DataTypes;
using Navigator.Common;
using Xunit;

namespace Navigator.Tests
{
    public class SignerTests : TestBase
    {
        private readonly string output;

        public SignerTests()
        {
            // Any sender not in this list, such as S9, counts as unlicensed.
            LicenseConstants.Instance.SenderInfo.AddRange(new[] { "S1", "S2" });
            output = Path.Combine(Folder, "out");
            Directory.CreateDirectory(output);
        }

        /// <summary>
        /// Every row starts as Pending, so Signer takes each one up.
        /// </summary>
        private static DataTable Table(params string[] paths)
        {
            DataTable table = new DataTable();
            table.Columns.Add(Constants.PathColumnName);
            table.Columns.Add("Status", typeof(int));
            table.Columns.Add("Message");
            foreach (string path in paths)
                table.Rows.Add(path, (int)StatusFlag.Pending, "");
            return table;
        }

        [Fact]
        public void PendingRowsAreSignedSplitByTypeAndPackaged()
        {
            // a.txt holds two Invoice messages and one CreditNote, and b.txt one Invoice, so three
            // signed files are expected.
            DataTable table = Table(
                Write("in/a.txt", "{Invoice}S1}R1}f}-}\r\n{CreditNote}S1}R1}g}-}\r\n{Invoice}S1}R1}h}-}"),
                Write("in/b.txt", "{Invoice}S2}R1}k}-}"));

            var result = new Signer(true, true).Sign(table, Windows(output), new Manager());

            Assert.True(result.Success, result.Message);
            Assert.All(table.Rows.Cast<DataRow>(), row => Assert.Equal((int)StatusFlag.Signed, row["Status"]));
            string[] signed = Directory.GetFiles(output, "*.txt").Select(Path.GetFileName).OrderBy(name => name).ToArray();
            Assert.Equal(3, signed.Length);
            // Sorted by name, "a_CreditNote_" comes before "a_Invoice_", and both come before
            // "b_Invoice_".
            Assert.StartsWith("a_CreditNote_", signed[0]);
            Assert.StartsWith("a_Invoice_", signed[1]);
            Assert.StartsWith("b_Invoice_", signed[2]);
            string invoices = Path.Combine(output, signed[1]);
            // The Invoice file keeps a.txt's two invoices in their order, each followed by
            // Environment.NewLine, with the CreditNote taken out.
            Assert.Equal("{Invoice}S1}R1}f}-}" + Environment.NewLine + "{Invoice}S1}R1}h}-}" + Environment.NewLine, File.ReadAllText(invoices));
            Assert.Equal("Success", global::Common.VerifySignature.VerifySign(invoices, GenericFunctions.GetDownloadSignatureFilePath(invoices), true, ""));
            // A single package named after the output folder "out", holding six entries for the
            // three signed files.
            using (ZipArchive package = ZipFile.OpenRead(Directory.GetFiles(output, "out_*_Package.ibsz").Single()))
                Assert.Equal(6, package.Entries.Count);
        }

        [Fact]
        public void RowWithAnUnlicensedSenderFailsAndNoPackageIsMade()
        {
            // Four rows: a signs, c has the unlicensed sender S9, missing.txt is never written,
            // and d comes after both failures.
            DataTable table = Table(Write("in/a.txt", "{Invoice}S1}R1}f}-}"), Write("in/c.txt", "{Invoice}S9}R1}f}-}"),
                Path.Combine(Folder, "in", "missing.txt"), Write("in/d.txt", "{Invoice}S1}R1}f}-}"));

            var result = new Signer(true, false).Sign(table, Windows(output), new Manager());

            Assert.False(result.Success);
            Assert.Equal((int)StatusFlag.Signed, table.Rows[0]["Status"]);
            Assert.Equal((int)StatusFlag.Failed, table.Rows[1]["Status"]);
            Assert.Contains("not subscribed", (string)table.Rows[1]["Message"]);
            Assert.Equal((int)StatusFlag.Failed, table.Rows[2]["Status"]);
            // The last row still signs, so one row's failure does not stop the rows after it.
            Assert.Equal((int)StatusFlag.Signed, table.Rows[3]["Status"]);
            // No .ibsz package is written in this run.
            Assert.Empty(Directory.GetFiles(output, "*.ibsz"));

            // Split one message a chunk: a later chunk that signs does not clear the failed one.
            Configuration.Instance.SplitMessage = 1;
            // With SplitMessage 1 each message forms its own chunk: the S9 chunk fails and the S1
            // chunk signs, yet the row stays Failed.
            DataTable split = Table(Write("in/e.txt", "{Invoice}S9}R1}f}-}\r\n{Invoice}S1}R1}g}-}"));
            Assert.False(new Signer(false, true).Sign(split, Windows(output), new Manager()).Success);
            Assert.Equal((int)StatusFlag.Failed, split.Rows[0]["Status"]);
        }
    }

    public class ZipExtracterTests : TestBase
    {
        public ZipExtracterTests()
        {
            LicenseConstants.Instance.SenderInfo.Add("S1");
        }

        /// <summary>
        /// Entries alternate name and text, so entries[i] names an entry and entries[i + 1] is its
        /// content; the archive is written under Folder/in.
        /// </summary>
        private string Archive(string name, params string[] entries)
        {
            string path = Path.Combine(Folder, "in", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Create))
                for (int i = 0; i < entries.Length; i += 2)
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(entries[i]).Open()))
                        writer.Write(entries[i + 1]);
            return path;
        }

        /// <summary>
        /// STATUS_FLAG starts at 0 for each row; the other columns are read and written by
        /// ZipExtracter by name.
        /// </summary>
        private static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("FILE");
            table.Columns.Add("FULL_FILE_PATH_");
            table.Columns.Add("DECRYPT_MESSAGE");
            table.Columns.Add("STATUS_FLAG", typeof(int));
            return table;
        }

        [Fact]
        public void ArchivesAreUnpackedSignedAndRepackedOrRefused()
        {
            DataTable table = Table();
            // Two valid messages, expected back as goodOutput.zip with the ".ibs" extension given
            // to Extract_Sign replacing ".txt", each with a ".sig" beside it.
            table.Rows.Add("good", Windows(Archive("good.zip", "m1.txt", "{Invoice}S1}R1}f}-}", "m2.txt", "{Invoice}S1}R1}g}-}")), "", 0);
            // An archive of one folder is read from the folder named after its name's last part.
            table.Rows.Add("mixed", Windows(Archive("mixed.docs.zip", "docs/m1.txt", "{Invoice}S1}R1}f}-}", "docs/m2.xml", "{Invoice}S1}R1}g}-}")), "", 0);
            // An empty file refuses its archive, good files beside it too, and the next archive still runs.
            table.Rows.Add("half", Windows(Archive("half.zip", "g.txt", "{Invoice}S1}R1}f}-}", "e.txt", "")), "", 0);
            // A header that stops after the sender field is refused with the sender code message.
            table.Rows.Add("nohead", Windows(Archive("nohead.zip", "m.txt", "{Invoice}S1")), "", 0);
            // An archive of one folder named after the whole name, when the name has one extension.
            table.Rows.Add("pack", Windows(Archive("pack.zip", "pack/m.txt", "{Invoice}S1}R1}f}-}")), "", 0);
            // The folder "other" matches no part of "stray.zip", so this row gets the
            // decompression error message.
            table.Rows.Add("stray", Windows(Archive("stray.zip", "other/m.txt", "{Invoice}S1}R1}f}-}")), "", 0);
            // Comes after several refused archives and must still sign.
            table.Rows.Add("later", Windows(Archive("later.zip", "l.txt", "{Invoice}S1}R1}f}-}")), "", 0);
            global::Common.OperationResult result = new global::Common.OperationResult();

            new ZipExtracter().Extract_Sign(table, Windows(Path.Combine(Folder, "out")), new Manager(), false, ".ibs", ref result);

            Assert.Equal(2, table.Rows[0]["STATUS_FLAG"]);
            using (ZipArchive output = ZipFile.OpenRead(Path.Combine(Folder, "out", "goodOutput.zip")))
                Assert.Equal(new[] { "m1.ibs", "m1.ibs.sig", "m2.ibs", "m2.ibs.sig" }, output.Entries.Select(entry => entry.Name).OrderBy(name => name));
            Assert.Equal(1, table.Rows[1]["STATUS_FLAG"]);
            Assert.Equal("More than one resource present in package", table.Rows[1]["DECRYPT_MESSAGE"]);
            Assert.Equal(1, table.Rows[2]["STATUS_FLAG"]);
            Assert.Equal("File Doesn't Contain Any Records", table.Rows[2]["DECRYPT_MESSAGE"]);
            Assert.False(Directory.Exists(Path.Combine(Folder, "out", "half")));
            Assert.Equal(1, table.Rows[3]["STATUS_FLAG"]);
            Assert.Equal("SenderCode is not found in the file header", table.Rows[3]["DECRYPT_MESSAGE"]);
            Assert.Equal(2, table.Rows[4]["STATUS_FLAG"]);
            Assert.Equal("Something went wrong while decompressing the file", table.Rows[5]["DECRYPT_MESSAGE"]);
            Assert.Equal(2, table.Rows[6]["STATUS_FLAG"]);
        }

        [Fact]
        public void FailedSplitBatchIsMarkedOnItsOwnRow()
        {
            // An empty serial number makes VerifySignature.SignFile return its no-serial-number
            // message, which is expected to show up on the batch row.
            Configuration.Instance.SerialNo = "";
            DataTable table = Table();
            table.Rows.Add("empty", Windows(Archive("empty.zip", "m1.txt", "")), "", 0);
            table.Rows.Add("good", Windows(Archive("good.zip", "m1.txt", "{Invoice}S1}R1}f}-}")), "", 0);
            global::Common.OperationResult result = new global::Common.OperationResult();

            // With the splitting flag true, the result's Obj is a table that also holds a row for
            // each batch, named with the message type.
            DataTable rows = (DataTable)new ZipExtracter().Extract_Sign(table, Windows(Path.Combine(Folder, "out")), new Manager(), true, ".ibs", ref result).Obj;

            Assert.Equal("File Doesn't Contain Any Records", rows.Rows[0]["DECRYPT_MESSAGE"]);
            DataRow batch = rows.Rows.Cast<DataRow>().Single(row => row["FILE"].ToString().Contains("Invoice_"));
            Assert.Equal(1, batch["STATUS_FLAG"]);
            Assert.Contains("serial number", batch["DECRYPT_MESSAGE"].ToString());
            // The archive whose batch failed is marked refused on its own row as well.
            Assert.Equal(1, table.Rows[1]["STATUS_FLAG"]);

            // A file that holds no message refuses its archive though the files beside it sign,
            // and their signed files stay out of the next archive's package.
            Configuration.Instance.SerialNo = "SN1";
            DataTable more = Table();
            // One folder "set" taken from the last part of "two.set"; n1.txt holds no message,
            // while m1 and m2 are valid.
            more.Rows.Add("two", Windows(Archive("two.set.zip", "set/n1.txt", "no message", "set/m1.txt", "{Invoice}S1}R1}f}-}", "set/m2.txt", "{Invoice}S1}R1}g}-}")), "", 0);
            more.Rows.Add("next", Windows(Archive("next.zip", "n.txt", "{Invoice}S1}R1}h}-}")), "", 0);

            new ZipExtracter().Extract_Sign(more, Windows(Path.Combine(Folder, "out2")), new Manager(), true, ".ibs", ref result);

            Assert.Equal(1, more.Rows[0]["STATUS_FLAG"]);
            Assert.Equal(2, more.Rows[1]["STATUS_FLAG"]);
            using (ZipArchive output = ZipFile.OpenRead(Path.Combine(Folder, "out2", "nextOutput.zip")))
                Assert.Equal(2, output.Entries.Count);
        }
    }
}
