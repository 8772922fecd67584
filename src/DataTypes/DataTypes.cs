using System;

namespace DataTypes
{
    /// <summary>
    /// Lifecycle state of an element. STOPPED comes first, so it is the default that
    /// Handler.Initialize needs.
    /// </summary>
    public enum COMPONENTSTATE
    {
        STOPPED,
        INITIALIZED,
        STARTED
    }

    /// <summary>
    /// Kind of entity that the licence is issued to.
    /// </summary>
    public enum ENTITYTYPE
    {
        FO,
        CSCOMPANY,
        STU_2,
        TransmitEntityServer,
        TransmitInvoiceCreditNoteServer,
        TransmitEntityInvoiceCreditNoteServer
    }

    /// <summary>
    /// Functions that a licence subscribes to; one bit each.
    /// </summary>
    [Flags]
    public enum NavigatorFunctionality
    {
        CSCOMPANY = 1,
        FORECASTVERIFICATION = 2,
        TRANSFERORDER = 4,
        SplitFiles = 8,
        UploadSplittedFiles = 16
    }

    /// <summary>
    /// Status of a row to sign: 1 for a failed row and 2 for a signed one.
    /// </summary>
    public enum StatusFlag
    {
        Pending = 0,
        Failed = 1,
        Signed = 2
    }

    /// <summary>
    /// Message types that the uploader checks against the entity type.
    /// </summary>
    public enum MessageType
    {
        Entity,
        Invoice,
        CreditNote
    }

    /// <summary>
    /// Operations carried by a TickerManager message.
    /// </summary>
    public class Operations
    {
    }

    /// <summary>
    /// Functions carried by an UploadDownloadMessage.
    /// </summary>
    public class UploadDownloadFunctions
    {
    }
}
