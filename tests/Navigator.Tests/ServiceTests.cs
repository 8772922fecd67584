/*
 * Tests of the Manager running all three handlers as the service does, of the Ticker's
 * reachability report, and of Transceiver's login check against the local portal. RunService hooks
 * a ManualResetEvent to each handler's ProcessExitEvent before Start, so an early exit cannot be
 * missed, waits for all of them, always stops the Manager and returns the captured console output.
 */
using System.Collections.Generic;
using System.Threading;
using Navigator.Common;
using Xunit;

namespace Navigator.Tests
{
    public class ServiceTests : TestBase
    {
        /// <summary>Starts the Manager as Program does, and stops it once each handler has run.</summary>
        private static string RunService(Manager manager)
        {
            return Console(() =>
            {
                List<ManualResetEvent> done = new List<ManualResetEvent>();
                foreach (Handler handler in new Handler[] { manager.Uploader, manager.Downloader, manager.Ticker })
                {
                    ManualResetEvent exited = new ManualResetEvent(false);
                    handler.ProcessExitEvent += (sender, e) => exited.Set();
                    done.Add(exited);
                }
                manager.Start();
                try
                {
                    // WaitAll returns false after 60000 ms, which fails the test instead of
                    // hanging it.
                    Assert.True(WaitHandle.WaitAll(done.ToArray(), 60000), "a handler did not finish its pass");
                }
                finally
                {
                    // In finally so the handlers stop even when the wait assertion fails.
                    manager.Stop();
                }
            });
        }

        [Fact]
        public void WithoutLicenceTheHandlersLogTheirRefusalsThroughTheManager()
        {
            // TestBase leaves SubscribedFunctionality at 0 and every portal URL empty, so each
            // handler refuses and its message reaches the console through the Manager.
            string output = RunService(new Manager());

            Assert.Contains(" FAILURE ", output);
            Assert.Contains("Error ProcessObject CSCOMPANY", output);
            Assert.Contains("Error ProcessObject FORECASTVERIFICATION", output);
            Assert.Contains("The portal did not answer.", output);
        }

        [Fact]
        public void TickerReportsWhetherThePortalAnswers()
        {
            LicenseConstants.Instance.TickerInfoURL = StartPortal(Folder) + "ticker";
            Manager manager = new Manager();

            Assert.Contains("The portal answered.", Console(() => RunOnce(manager.Ticker)));
            // The same Manager is reused: RunOnce stops the Ticker on return, which lets the next
            // RunOnce initialize it again.
            StopPortal();
            Assert.Contains("The portal did not answer.", Console(() => RunOnce(manager.Ticker)));
        }

        [Fact]
        public void LoginStatusIsTheStandInsAnswerOrAFailureOnTransientError()
        {
            string url = StartPortal(Folder);

            // Both paths go to the same local portal; only the path decides the answer.
            global::Common.OperationResult accepted = Transceiver.CheckLoginStatus(url + "login;U1");
            global::Common.OperationResult refused = Transceiver.CheckLoginStatus(url + "unknown");

            Assert.True(accepted.Success);
            Assert.Equal("Login accepted", accepted.Message);
            Assert.False(refused.Success);
            // A refused login comes back as a failure whose message names a transient error.
            Assert.Contains("Transient Error", refused.Message);
        }
    }
}
