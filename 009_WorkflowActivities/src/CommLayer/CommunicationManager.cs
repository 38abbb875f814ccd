using System;
using System.Collections.Generic;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// Gives each part of the program the handler of the protocol it asks for. DALI goes through
    /// the DALI interface the program is connected to.
    /// </summary>
    public class CommunicationManager : ICommunicationManager
    {
        private readonly Dictionary<CommType, ICommHandler> _handlers = new Dictionary<CommType, ICommHandler>();

        public CommunicationManager(IDaliInterface daliInterface)
        {
            _handlers.Add(CommType.CommTypeDali, new DaliCommHandler(daliInterface));
            CurrentCommType = CommType.CommTypeDali;
        }

        public CommType CurrentCommType { get; private set; }

        public ICommHandler GetCommunicationHandler(CommType commType)
        {
            if (!_handlers.TryGetValue(commType, out var handler))
            {
                throw new ArgumentException(string.Format("No handler for {0}.", commType), nameof(commType));
            }

            return handler;
        }
    }
}
