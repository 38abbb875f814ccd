// Stand-in for the device: the DALI interface hardware and the drivers on its bus. The program's
// communication manager and handlers talk to it as they would to the real interface.
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;

namespace Stubs
{
    /// <summary>
    /// A DALI interface with simulated drivers on its bus, found by their short address. A
    /// driver that is not on the bus does not answer.
    /// </summary>
    public class SimulatedDaliInterface : IDaliInterface
    {
        public List<SimulatedDaliDriver> Drivers { get; } = new List<SimulatedDaliDriver>();

        public byte[] ReadMemory(byte address, ushort bank, byte first, byte count) => Find(address)?.Read(bank, first, count);

        public bool WriteMemory(byte address, ushort bank, byte first, byte[] data) => Find(address)?.Write(bank, first, data) ?? false;

        public void SetMemoryBankLock(byte address, ushort bank, bool locked) => Find(address)?.SetLock(bank, locked);

        private SimulatedDaliDriver Find(byte address) => Drivers.FirstOrDefault(driver => driver.ShortAddress == address);
    }

    /// <summary>
    /// A driver: its short address, its identity and its memory banks as bytes. Every bank starts
    /// locked; a locked bank answers reads and refuses writes.
    /// </summary>
    public class SimulatedDaliDriver
    {
        private readonly Dictionary<ushort, byte[]> _memoryBanks = new Dictionary<ushort, byte[]>();
        private readonly HashSet<ushort> _unlockedBanks = new HashSet<ushort>();

        public SimulatedDaliDriver(byte shortAddress, string identity)
        {
            ShortAddress = shortAddress;
            Identity = identity;
        }

        public byte ShortAddress { get; }

        public string Identity { get; }

        /// <summary>
        /// Gives the driver a bank of the given size, filled with 0xFF as an erased bank is.
        /// </summary>
        public void AddMemoryBank(ushort bank, int size) => _memoryBanks[bank] = Enumerable.Repeat((byte)0xFF, size).ToArray();

        public byte[] MemoryBank(ushort bank) => (byte[])_memoryBanks[bank].Clone();

        public bool IsLocked(ushort bank) => !_unlockedBanks.Contains(bank);

        internal byte[] Read(ushort bank, byte first, byte count)
        {
            if (!_memoryBanks.TryGetValue(bank, out var bytes) || first + count > bytes.Length)
            {
                return null;
            }

            var answer = new byte[count];
            Array.Copy(bytes, first, answer, 0, count);
            return answer;
        }

        internal bool Write(ushort bank, byte first, byte[] data)
        {
            if (IsLocked(bank) || !_memoryBanks.TryGetValue(bank, out var bytes) || first + data.Length > bytes.Length)
            {
                return false;
            }

            Array.Copy(data, 0, bytes, first, data.Length);
            return true;
        }

        internal void SetLock(ushort bank, bool locked)
        {
            if (locked)
            {
                _unlockedBanks.Remove(bank);
            }
            else
            {
                _unlockedBanks.Add(bank);
            }
        }
    }
}
