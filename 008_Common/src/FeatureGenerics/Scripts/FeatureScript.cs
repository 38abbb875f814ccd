using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureGenerics.Scripts
{
    /// <summary>
    /// Reads and writes one feature on a device. The feature's operations are queued and run in
    /// order by its data handler; read values are kept as one table per setting.
    /// </summary>
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;
        private readonly List<(Action Action, string FeatureName, ReadWriteStatus Status)> _queue =
            new List<(Action, string, ReadWriteStatus)>();

        protected FeatureScript(ICommunicationManager commManager)
        {
            _commManager = commManager;
            FeatureData = new Dictionary<string, DataTable>();
        }

        public IDictionary<string, DataTable> FeatureData { get; private set; }

        public DataTable GetData(string name) => FeatureData[name];

        public virtual List<ushort> UsedMemoryBanks() => new List<ushort>();

        /// <summary>
        /// The action already names the node it works on; it runs when the handler runs the
        /// queue of featureName.
        /// </summary>
        protected void QueueAction(Action action, string featureName, ReadWriteStatus readWriteStatus, NetworkNode node)
        {
            _queue.Add((action, featureName, readWriteStatus));
        }

        /// <summary>
        /// Runs the actions queued for the feature in the order they were queued and tells whether
        /// one of them was a read. A failing action drops the rest of them.
        /// </summary>
        internal bool RunQueuedActions(string featureName)
        {
            var actions = _queue.Where(queued => queued.FeatureName == featureName).ToList();
            _queue.RemoveAll(queued => queued.FeatureName == featureName);
            foreach (var queued in actions)
            {
                queued.Action();
            }

            return actions.Any(queued => queued.Status == ReadWriteStatus.Read);
        }

        protected void ReadMemoryBank(ushort bank, byte first, byte count, Action<CommunicationMessage> onReply, NetworkNode node)
        {
            onReply(Handler.ReadMemoryBank(bank, first, count, node));
        }

        protected void WriteMemoryBank(ushort bank, byte first, byte[] data, NetworkNode node)
        {
            Handler.WriteMemoryBank(bank, first, data, node);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            Handler.UnlockMemoryBank(bank, node);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            Handler.LockMemoryBank(bank, node);
        }

        private ICommHandler Handler => _commManager.GetCommunicationHandler(_commManager.CurrentCommType);
    }
}
