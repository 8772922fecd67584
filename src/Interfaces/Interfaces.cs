using Common;
using DataTypes;

namespace Interfaces
{
    /// <summary>
    /// Lifecycle through which the Manager drives its handlers.
    /// </summary>
    public interface IElement
    {
        COMPONENTSTATE ElementState { get; }
        void Initialize();
        void Start();
        void Stop();
    }

    /// <summary>
    /// Base of the messages that handlers pass to a callback.
    /// </summary>
    public abstract class Message
    {
    }

    /// <summary>
    /// Receives the outcome of a handler's request.
    /// </summary>
    public interface ICallBackHandler
    {
        void HandleCallBack(IOperationResult result, Message request, Message response);
    }
}
