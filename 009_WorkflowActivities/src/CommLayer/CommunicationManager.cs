using System;
using System.Collections.Generic;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// Gives each part of the program the handler of the protocol it asks for. DALI goes through
    /// the DALI interface the program is connected to, NFC through the NFC reader.
    /// </summary>
    public class CommunicationManager : ICommunicationManager
    {
        private readonly Dictionary<CommType, ICommHandler> _handlers = new Dictionary<CommType, ICommHandler>();

        public CommunicationManager(IDaliInterface daliInterface, INfcReader nfcReader = null)
        {
            if (daliInterface != null)
            {
                _handlers.Add(CommType.CommTypeDali, new DaliCommHandler(daliInterface));
            }

            if (nfcReader != null)
            {
                _handlers.Add(CommType.CommTypeNfcGs1, new NfcCommHandler(nfcReader));
            }

            CurrentCommType = daliInterface != null ? CommType.CommTypeDali : CommType.CommTypeNoCommunication;
        }

        public event EventHandler CommunicationTypeChanged;

        public CommType CurrentCommType { get; private set; }

        public ICommHandler GetCommunicationHandler(CommType commType)
        {
            if (!_handlers.TryGetValue(commType, out var handler))
            {
                throw new ArgumentException(string.Format("No handler for {0}.", commType), nameof(commType));
            }

            return handler;
        }

        public void Connect(CommType commType)
        {
            ((InterfaceCommHandler)GetCommunicationHandler(commType)).Reconnect();
            if (commType != CurrentCommType)
            {
                CurrentCommType = commType;
                CommunicationTypeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Disconnects the interface of the protocol in use, which stays the one in use.
        /// </summary>
        public void Disconnect()
        {
            if (_handlers.TryGetValue(CurrentCommType, out var handler))
            {
                handler.Disconnect();
            }
        }
    }
}
