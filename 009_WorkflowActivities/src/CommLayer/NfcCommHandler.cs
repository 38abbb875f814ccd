/*
 * Implements the handler calls for the single driver in an NFC reader's field, and ignores the
 * node argument. Discovery yields either no node or one default node. Identity and property
 * queries that get no answer throw IOException, as do memory reads that come back missing or short
 * and writes the reader refuses. Address assignment does nothing, and setting a short address
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Reads and writes the memory banks of the driver in the NFC reader's field. There is one
    /// driver at most, so the node is not used to address it; NFC has no short addresses.
    /// </summary>
    public class NfcCommHandler : InterfaceCommHandler, ICommHandler
    {
        /// <summary>
        /// The same object is passed to the base class as its interface hardware.
        /// </summary>
        private readonly INfcReader _reader;

        public NfcCommHandler(INfcReader reader) : base(reader)
        {
            _reader = reader;
        }

        public IList<NetworkNode> FindDevices() =>
            _reader.QueryIdentity() == null ? new List<NetworkNode>() : new List<NetworkNode> { new NetworkNode() };

        /// <summary>
        /// Left empty so a caller that assigns addresses after an empty discovery can run unchanged
        /// over NFC.
        /// </summary>
        public void AssignShortAddresses()
        {
        }

        public DeviceIdentity Identify(NetworkNode node) => _reader.QueryIdentity() ?? throw NoDevice();

        public IDeviceProperties ReadDeviceProperties(NetworkNode node) => _reader.QueryProperties() ?? throw NoDevice();

        public void SetShortAddress(NetworkNode node, byte shortAddress)
        {
            // Any caller that sets or resets a short address over NFC gets this exception.
            throw new NotSupportedException("NFC drivers have no short address.");
        }

        public void SetAccessLevel(NetworkNode node, bool raised)
        {
            _reader.SetAccessLevel(raised);
        }

        public CommunicationMessage ReadMemoryBank(ushort bank, byte first, byte count, NetworkNode node)
        {
            var data = _reader.ReadMemory(bank, first, count);
            // Same rule as the DALI handler: null, or a length other than count, throws, while
            // count 0 with an empty answer succeeds.
            if (data == null || data.Length != count)
            {
                throw new IOException(string.Format("The NFC driver did not answer the read of {0} bytes of memory bank {1}.", count, bank));
            }

            return new CommunicationMessage(data);
        }

        public void WriteMemoryBank(ushort bank, byte first, byte[] data, NetworkNode node)
        {
            if (!_reader.WriteMemory(bank, first, data))
            {
                throw new IOException(string.Format("The NFC driver refused the write to memory bank {0}.", bank));
            }
        }

        public void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _reader.SetMemoryBankLock(bank, false);
        }

        public void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _reader.SetMemoryBankLock(bank, true);
        }

        /// <summary>
        /// Shared by Identify and ReadDeviceProperties for a reader that returns no answer.
        /// </summary>
        private static IOException NoDevice() => new IOException("No driver is in the NFC reader's field.");
    }
}
