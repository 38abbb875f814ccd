using System.IO;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Reads and writes the memory banks of the drivers on the DALI bus by their short address.
    /// A driver that does not answer in full, or refuses a write, fails the operation.
    /// </summary>
    public class DaliCommHandler : ICommHandler
    {
        private readonly IDaliInterface _daliInterface;

        public DaliCommHandler(IDaliInterface daliInterface)
        {
            _daliInterface = daliInterface;
        }

        public CommunicationMessage ReadMemoryBank(ushort bank, byte first, byte count, NetworkNode node)
        {
            var data = _daliInterface.ReadMemory(node.ShortAddress, bank, first, count);
            if (data == null || data.Length != count)
            {
                throw new IOException(string.Format("Device {0} did not answer the read of {1} bytes of memory bank {2}.",
                    node.ShortAddress, count, bank));
            }

            return new CommunicationMessage(data);
        }

        public void WriteMemoryBank(ushort bank, byte first, byte[] data, NetworkNode node)
        {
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
    }
}
