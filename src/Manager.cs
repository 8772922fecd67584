using System;
using Common;
using Interfaces;
using Navigator.Common;

namespace Navigator
{
    /// <summary>
    /// Creates the service's handlers (FileUploader, FileDownloader and Ticker), drives them
    /// through IElement and writes their log entries to the console. It receives the Ticker's
    /// callback.
    /// </summary>
    public class Manager : ICallBackHandler
    {
        private readonly IElement[] m_Elements;

        public Manager()
        {
            Uploader = new FileUploader();
            Downloader = new FileDownloader(this);
            Ticker = new Ticker();
            Uploader.LogsAdded += LogsAddedMethod;
            Downloader.LogsAdded += LogsAddedMethod;
            Ticker.LogsAdded += LogsAddedMethod;
            Ticker.Handler = this;
            m_Elements = new IElement[] { Uploader, Downloader, Ticker };
        }

        #region Public Properties
        public FileUploader Uploader { get; private set; }
        public FileDownloader Downloader { get; private set; }
        public Ticker Ticker { get; private set; }
        #endregion //Public Properties

        public void Start()
        {
            foreach (IElement element in m_Elements)
            {
                element.Initialize();
                element.Start();
            }
        }

        public void Stop()
        {
            foreach (IElement element in m_Elements)
            {
                element.Stop();
            }
        }

        /// <summary>
        /// Writes a LogsMessage to the console: time, type, text, and the exception when there is
        /// one.
        /// </summary>
        public void LogsAddedMethod(object sender, UsableEventArgs e)
        {
            LogsMessage message = (LogsMessage)e.Object;
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message.LogMessageType + " " + message.DisplayMessage;
            if (!string.IsNullOrEmpty(message.Exception))
            {
                line += Environment.NewLine + message.Exception;
            }
            Console.WriteLine(line);
        }

        /// <summary>
        /// Logs whether the portal answered the Ticker.
        /// </summary>
        public void HandleCallBack(IOperationResult result, Message request, Message response)
        {
            LogsMessage message = new LogsMessage();
            message.LogMessageType = result.Success ? STPConstants.LogMessageType.Information : STPConstants.LogMessageType.Error;
            message.DisplayMessage = result.Success ? "The portal answered." : "The portal did not answer. " + result.ErrorMsg;
            LogsAddedMethod(this, new UsableEventArgs(message));
        }
    }
}
