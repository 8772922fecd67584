using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common;
using DataTypes;
using Navigator.Common;
using Portal;
using Xunit;

// The handlers share the Configuration and LicenseConstants singletons and the console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Navigator.Tests
{
    /// <summary>
    /// A test's own temporary folder, an empty licence, and the portal stand-in on a free
    /// loopback port.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        protected readonly string Folder;
        private PortalServer portal;

        protected TestBase()
        {
            Folder = Path.Combine(Path.GetTempPath(), "navigator_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            LicenseConstants licence = LicenseConstants.Instance;
            licence.EntityCode = "E1";
            licence.EntityId = "1";
            licence.UserId = "U1";
            licence.EntityType = ENTITYTYPE.FO;
            licence.SubscribedFunctionality = 0;
            licence.SenderInfo = new List<string>();
            licence.UploadTimer = 0;
            licence.DownloadTimer = 0;
            licence.UploadPortalURL = licence.ZipUploadPortalURL = licence.DownloadPortalURL = string.Empty;
            licence.InboxDownloadPortalURL = licence.CSVDownloadPortalURL = licence.TickerInfoURL = string.Empty;
            Configuration.Instance.SerialNo = "SN1";
            Configuration.Instance.SplitMessage = 50;
        }

        /// <summary>Starts the portal stand-in serving root; returns its base URL.</summary>
        protected string StartPortal(string root)
        {
            int port = FreePort();
            portal = new PortalServer(port, root);
            portal.Start();
            return "http://127.0.0.1:" + port + "/";
        }

        protected void StopPortal()
        {
            portal?.Stop();
            portal = null;
        }

        protected static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The folder path written with '\', as Signer and ZipExtracter expect.</summary>
        protected static string Windows(string path)
        {
            return path.Replace('/', '\\');
        }

        protected string Write(string relativePath, string text)
        {
            string path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Starts a handler as the Manager does, waits for its ProcessExitEvent, stops it, and
        /// returns what it logged.
        /// </summary>
        protected static List<LogsMessage> RunOnce(Handler handler)
        {
            List<LogsMessage> logs = new List<LogsMessage>();
            ManualResetEvent done = new ManualResetEvent(false);
            // A copy of each entry, since a handler may change an entry after logging it.
            UsableEventHandler onLog = (sender, e) =>
            {
                LogsMessage log = (LogsMessage)e.Object;
                lock (logs)
                    logs.Add(new LogsMessage { LogMessageType = log.LogMessageType, DisplayMessage = log.DisplayMessage, Exception = log.Exception });
            };
            UsableEventHandler onExit = (sender, e) => done.Set();
            handler.LogsAdded += onLog;
            handler.ProcessExitEvent += onExit;
            try
            {
                handler.Initialize();
                handler.Start();
                Assert.True(done.WaitOne(60000), "the handler did not finish its pass");
            }
            finally
            {
                handler.Stop();
                handler.LogsAdded -= onLog;
                handler.ProcessExitEvent -= onExit;
            }
            return logs;
        }

        /// <summary>Runs the action with the console captured; returns what was written.</summary>
        protected static string Console(Action action)
        {
            TextWriter original = System.Console.Out;
            StringWriter captured = new StringWriter();
            System.Console.SetOut(captured);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(original);
            }
            return captured.ToString();
        }

        public void Dispose()
        {
            StopPortal();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
