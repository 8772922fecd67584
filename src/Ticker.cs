/*
 * Checks whether the ticker server answers and reports the outcome through a callback. Initialize
 * sets the base timer interval from configuration. ProcessObject sends a TICKERINFO request and
 * passes the result, with the stored request and response messages, to Handler, which must be set
 * beforehand or the call throws.
 */
using System;

using Interfaces;
using DataTypes;
using Common;
using Navigator.Common;

namespace Navigator
{
    public class Ticker : Handler
    {
        ICallBackHandler ihandler;
        Message ticker_ResponseMessage;
        Message ticker_RequestMessage;

        #region public methods

        //Create Delegate Objects
        /// <summary>
        /// Delegate to support notification from other components.
        /// </summary>
        public UsableEventHandler ProcessExitEventHandler = null;

        public UsableEventHandler LogsAddedEventHandler = null;


        #endregion//public methods


        #region protected methods
        #endregion //protected methods

        #region Public Properties

        public ICallBackHandler Handler
        {
            get { return ihandler; }
            set { ihandler = value; }
        }
        public Message ResponseMessage
        {
            get { return ticker_ResponseMessage; }
            set { ticker_ResponseMessage = value; }
        }
        public Message RequestMessage
        {
            get { return ticker_RequestMessage; }
            set { ticker_RequestMessage = value; }
        }
        #endregion //Public Properties

        public override void Initialize()
        {
            // The configured delay is read as minutes and turned into milliseconds, so 5 becomes
            // 300000; it is assigned before base.Initialize runs.
            base.TimerInterval = Configuration.Instance.ConnectivityStatusDelay * 60 * 1000;
            base.Initialize();
        }

        public override void Start()
        {
            base.Start();
        }

        protected override bool ProcessObject()
        {
            IOperationResult oRetVal;
            try
            {
                // The URL and entity type are joined with a comma and split again, and only
                // split[0] is sent, so a URL containing a comma is cut at it.
                string[] split = string.Concat(LicenseConstants.Instance.TickerInfoURL, ",", Convert.ToInt32(LicenseConstants.Instance.EntityType)).Split(',');
                object[] args = { split[0] };
                oRetVal = Transceiver.SendReceive(SendReceiveType.TICKERINFO, args);
            }
            catch (Exception)
            {
                // An exception becomes a failed result, so the callback still runs.
                oRetVal = new OperationResult();
                oRetVal.Success = false;
            }

            // Success depends only on whether Obj is non-null, overriding what the call or catch
            // set.
            if (oRetVal.Obj != null)
            {
                //server is up and running
                oRetVal.Success = true;
            }
            else
            {
                //server is down
                oRetVal.Success = false;
            }
            this.Handler.HandleCallBack(oRetVal, RequestMessage, ResponseMessage);
            // Returns true whether or not the server answered.
            return true;
        }

        public override void Stop()
        {
            base.Stop();
        }
        public override void Dispose()
        {
            base.Dispose();
        }

    }
}
