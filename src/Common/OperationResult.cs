using System;

namespace Common
{
    /// <summary>
    /// Outcome of an operation: whether it succeeded, a message, an error text and a value.
    /// </summary>
    public interface IOperationResult
    {
        bool Success { get; set; }
        string Message { get; set; }
        string ErrorMsg { get; set; }
        object Obj { get; set; }
    }

    /// <summary>
    /// Message and ErrorMsg start empty, since callers read Message on failures that set only
    /// ErrorMsg.
    /// </summary>
    public class OperationResult : IOperationResult
    {
        public OperationResult()
        {
            Message = string.Empty;
            ErrorMsg = string.Empty;
        }

        public OperationResult(bool success) : this()
        {
            Success = success;
        }

        public bool Success { get; set; }
        public string Message { get; set; }
        public string ErrorMsg { get; set; }
        public object Obj { get; set; }
    }

    public delegate void UsableEventHandler(object sender, UsableEventArgs e);

    /// <summary>
    /// Event data that carries one object, such as a LogsMessage.
    /// </summary>
    public class UsableEventArgs : EventArgs
    {
        public UsableEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; private set; }
    }
}
