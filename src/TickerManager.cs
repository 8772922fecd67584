/*
 * Message subtype that adds a single settable Operations property, OPERATIONS; its empty
 * constructor leaves that property at its default.
 */
using Interfaces;
using Common;

using DataTypes;
using Navigator.Common;

namespace Navigator
{
    public class TickerManager: Message
    {
		#region private methods
		#endregion //private methods

		#region public methods
		public TickerManager()
        {
        }
        #endregion//public methods

		#region protected methods
		#endregion //protected methods

        #region Public Properties

        public Operations OPERATIONS
        {
            get;
            set;
        }
        #endregion //Public Properties
    }
}
