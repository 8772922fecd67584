/*
 * Runs ProcessObject in passes on its own thread, each pass gated by a manual-reset event that
 * Start sets once and the optional timer sets on every elapse. After a pass the handler raises
 * ProcessExitEvent and resets the event, so the thread blocks until the next signal. Initialize
 * must be called while the state is STOPPED, before Start; Stop and Dispose end the thread by
 * aborting it. WriteToLog and WriteErrorLog forward messages to LogsAdded subscribers.
 */
using System;
using System.Threading;
using System.Timers;

using Common;
using DataTypes;

namespace Navigator
{
    public class Handler : Element
    {
        private System.Timers.Timer m_Timer;
        private ManualResetEvent m_Event;
        private double m_TimerInterval;
        private Thread m_Thread;
        private string m_ProcessName;
        protected Manager m_Manager;

        public event UsableEventHandler LogsAdded;
        public event UsableEventHandler ProcessExitEvent;

        public string ProcessName
        {
            get
            {
                return m_ProcessName;
            }
            set
            {
                m_ProcessName = value;
            }
        }
        public double TimerInterval
        {
            get
            {
                return m_TimerInterval;
            }
            set
            {
                m_TimerInterval = value;
            }
        }

        /// <summary>
        /// Default does nothing and returns false; subclasses put the work of one pass here.
        /// ThreadLoop discards the result.
        /// </summary>
        protected virtual bool ProcessObject() {
            return false;
        }

        /// <summary>
        /// Because the event is reset only after ProcessObject, a SetEvent arriving mid-pass finds
        /// it already set and is then cleared, so it starts no extra pass.
        /// </summary>
        private bool RunOnce() {
            bool result;

            WaitOnEvent();
            result = ProcessObject();
            ProcessExit(this);
            ReSetEvent();

            return result;
        }

        /// <summary>
        /// Never returns on its own; only Thread.Abort from Start, Stop or Dispose ends it.
        /// </summary>
        private void ThreadLoop() {
            while (true) {
                RunOnce();
            }
        }
        
        public void SetEvent() {
            m_Event.Set();
        }
        
        public void WaitOnEvent() {
            m_Event.WaitOne();
        }
        
        public void ReSetEvent() {
            m_Event.Reset();
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e) {
            SetEvent();
        }
        
        protected void ProcessExit(object sender) {
            if( ProcessExitEvent != null )
                ProcessExitEvent(this, new UsableEventArgs(sender));
        }
        
        protected void WriteToLog(LogsMessage objLogMessage) {
            if( LogsAdded != null )
                LogsAdded(this, new UsableEventArgs(objLogMessage));
        }
        
        protected void WriteErrorLog(LogsMessage objLogMessage) {
            if( LogsAdded != null )
                LogsAdded(this, new UsableEventArgs(objLogMessage));
        }
        
        public override void Initialize()
        {
            // Any state other than STOPPED throws, using a message from the resource strings.
            if( ElementState != COMPONENTSTATE.STOPPED )
                throw new Exception(ResourceStrings.ResourceStrings.TBvpeCfHS(1122));

            // A second Initialize, after Stop, releases the event and the timer of the first.
            if( m_Event != null )
                m_Event.Dispose();
            m_Event = new ManualResetEvent(false);
            m_Thread = new Thread(new ThreadStart(ThreadLoop));

            if( m_Timer != null )
                m_Timer.Dispose();
            m_Timer = null;
            // An interval of zero creates no timer, so passes then run only on Start's signal or
            // on external SetEvent calls.
            if( m_TimerInterval != 0D ) {
                m_Timer = new System.Timers.Timer();
                m_Timer.Interval = m_TimerInterval;
                m_Timer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
            }

            base.Initialize();
        }
        
        public override void Start()
        {
            base.Start();

            try {
                if( m_Thread != null )
                    m_Thread.Abort();
            }
            catch (Exception) {
            }
            m_Thread = null;

            m_Thread = new Thread(new ThreadStart(ThreadLoop));

            // Signalled before the thread starts, so the first pass runs at once rather than after
            // the first timer interval.
            SetEvent();

            m_Thread.Start();

            if( m_Timer != null )
                m_Timer.Start();
        }
        
        public override void Stop()
        {
            base.Stop();

            // Abort is attempted only on a live thread, and any exception from it is swallowed.
            try {
                if( m_Thread != null ) {
                    if( m_Thread.IsAlive )
                        m_Thread.Abort();
                }
            }
            catch (Exception) {
                Console.WriteLine("");
            }
            m_Thread = null;

            if( m_Timer != null )
                m_Timer.Stop();

            if( m_Event != null )
                m_Event.Reset();
        }
        
        /// <summary>
        /// Releases timer, thread and event but never calls Stop, so ElementState keeps its
        /// previous value.
        /// </summary>
        public override void Dispose() {
            if( m_Timer != null ) {
                m_Timer.Stop();
                m_Timer.Dispose();
            }

            if( m_Thread != null ) {
                if( m_Thread.IsAlive ) {
                    try {
                        if( m_Thread.IsAlive )
                            m_Thread.Abort();
                    }
                    catch (Exception) {
                    }
                }
                m_Thread = null;
            }

            if( m_Event != null )
                m_Event.Dispose();

            base.Dispose();
        }
    }
}
