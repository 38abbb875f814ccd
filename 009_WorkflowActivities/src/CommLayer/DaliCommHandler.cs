/*
 * Maps the protocol-neutral handler calls onto a DALI interface by each node's short address.
 * Discovery probes every short address for an identity. Identity and property queries that get no
 * answer throw IOException, as do memory reads that come back missing or short and writes the
 * device refuses. Connection status and settings come from the InterfaceCommHandler base, which is
 * built on the same interface object.
 */
using System.Collections.Generic;
using System.IO;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Reads and writes the memory banks of the drivers on the DALI bus by their short address.
    /// A driver that does not answer in full, or refuses a write, fails the operation.
    /// </summary>
    public class DaliCommHandler : InterfaceCommHandler, ICommHandler
    {
        /// <summary>
        /// Short addresses run from 0 to 63, so FindDevices probes 64 addresses; the byte loop
        /// variable stops at 64 and never wraps.
        /// </summary>
        private const byte SHORT_ADDRESSES = 64;

        /// <summary>
        /// The same object is passed to the base class as its interface hardware, so status
        /// reporting and memory access go through one interface.
        /// </summary>
        private readonly IDaliInterface _daliInterface;

        public DaliCommHandler(IDaliInterface daliInterface) : base(daliInterface)
        {
            _daliInterface = daliInterface;
        }

        public IList<NetworkNode> FindDevices()
        {
            var nodes = new List<NetworkNode>();
            // Addresses are queried one after another and a null identity counts as no device
            // there, so the list holds the answering addresses in ascending order, or is empty
            // when none answer.
            for (byte address = 0; address < SHORT_ADDRESSES; address++)
            {
                if (_daliInterface.QueryIdentity(address) != null)
                {
                    nodes.Add(new NetworkNode { ShortAddress = address });
                }
            }

            return nodes;
        }

        public void AssignShortAddresses()
        {
            _daliInterface.AssignShortAddresses();
        }

        /// <summary>
        /// The null-coalescing throw turns a missing answer into an IOException instead of handing
        /// null to the caller.
        /// </summary>
        public DeviceIdentity Identify(NetworkNode node) =>
            _daliInterface.QueryIdentity(node.ShortAddress) ?? throw NoAnswer(node);

        public IDeviceProperties ReadDeviceProperties(NetworkNode node) =>
            _daliInterface.QueryProperties(node.ShortAddress) ?? throw NoAnswer(node);

        public void SetShortAddress(NetworkNode node, byte shortAddress)
        {
            _daliInterface.SetShortAddress(node.ShortAddress, shortAddress);
        }

        public void SetAccessLevel(NetworkNode node, bool raised)
        {
            _daliInterface.SetAccessLevel(node.ShortAddress, raised);
        }

        public CommunicationMessage ReadMemoryBank(ushort bank, byte first, byte count, NetworkNode node)
        {
            var data = _daliInterface.ReadMemory(node.ShortAddress, bank, first, count);
            // A short answer fails like no answer: asking for 4 bytes and getting 3 throws, while
            // with count 0 an empty array passes and an empty message is returned.
            if (data == null || data.Length != count)
            {
                throw new IOException(string.Format("Device {0} did not answer the read of {1} bytes of memory bank {2}.",
                    node.ShortAddress, count, bank));
            }

            return new CommunicationMessage(data);
        }

        public void WriteMemoryBank(ushort bank, byte first, byte[] data, NetworkNode node)
        {
            // WriteMemory reports success as a bool; false becomes an IOException naming the short
            // address and bank.
            if (!_daliInterface.WriteMemory(node.ShortAddress, bank, first, data))
            {
                throw new IOException(string.Format("Device {0} refused the write to memory bank {1}.", node.ShortAddress, bank));
            }
        }

        public void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _daliInterface.SetMemoryBankLock(node.ShortAddress, bank, false);
        }

        public void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _daliInterface.SetMemoryBankLock(node.ShortAddress, bank, true);
        }

        /// <summary>
        /// Shared by Identify and ReadDeviceProperties so both report a silent device with the same
        /// message.
        /// </summary>
        private static IOException NoAnswer(NetworkNode node) =>
            new IOException(string.Format("Device {0} did not answer.", node.ShortAddress));
    }
}
