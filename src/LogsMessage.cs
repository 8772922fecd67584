/*
 * Plain data holder for one log entry. It carries the entry's type, display text and exception
 * text, the time as a string, and the module, class and method it came from, each as a settable
 * auto-property with no checks.
 */
using System;
using Interfaces;
using Common;
using Navigator.Common;

namespace Navigator
{
    public class LogsMessage
    {
		#region private methods
		#endregion //private methods

		#region public methods
		public LogsMessage()
        {
        }
        #endregion//public methods

		#region protected methods
		#endregion //protected methods

        #region Public Properties
        public STPConstants.LogMessageType LogMessageType
        {
            get;
            set;
        }
        public string DisplayMessage
        {
            get;
            set;
        }
        public string Exception
        {
            get;
            set;
        }
        /// <summary>
        /// The time is kept as text, so its format is whatever the setter supplies.
        /// </summary>
        public string ExceptionTime
        {
            get;
            set;
        }
        public string ModuleName
        {
            get;
            set;
        }
        public string ClassName
        {
            get;
            set;
        }
        public string MethodName
        {
            get;
            set;
        }
        #endregion //Public Properties
    }
}
