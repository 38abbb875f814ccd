using System;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// Holds the handler of each protocol and knows which protocol is in use.
    /// </summary>
    public interface ICommunicationManager
    {
        /// <summary>
        /// Raised when another protocol is put in use.
        /// </summary>
        event EventHandler CommunicationTypeChanged;

        CommType CurrentCommType { get; }

        ICommHandler GetCommunicationHandler(CommType commType);

        /// <summary>
        /// Makes the protocol the one in use; fails when the program has no interface for it.
        /// </summary>
        void Connect(CommType commType);

        void Disconnect();
    }
}
