// Stand-in for the device: the DALI interface hardware, the NFC reader and the drivers on the bus
// or in the reader's field. The program's communication manager and handlers talk to it as they
// would to the real hardware.
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using NetworkLayout;

namespace Stubs
{
    /// <summary>
    /// A DALI interface with simulated drivers on its bus, found by their short address. A
    /// driver that is not on the bus does not answer.
    /// </summary>
    public class SimulatedDaliInterface : SimulatedInterfaceHardware, IDaliInterface
    {
        public SimulatedDaliInterface() : base("DALI USB interface", "DALI USB")
        {
        }

        public List<SimulatedDaliDriver> Drivers { get; } = new List<SimulatedDaliDriver>();

        public DeviceIdentity QueryIdentity(byte address) => Find(address)?.Identity;

        public DeviceProperties QueryProperties(byte address) => Find(address)?.Properties;

        public void AssignShortAddresses()
        {
            foreach (var driver in Drivers.Where(driver => driver.ShortAddress == NetworkNode.NoShortAddress))
            {
                driver.ShortAddress = (byte)Enumerable.Range(0, 64).First(address => Find((byte)address) == null);
            }
        }

        public void SetShortAddress(byte address, byte newAddress)
        {
            var driver = Find(address);
            if (driver != null)
            {
                driver.ShortAddress = newAddress;
            }
        }

        public void SetAccessLevel(byte address, bool raised) => Find(address)?.SetAccessLevel(raised);

        public byte[] ReadMemory(byte address, ushort bank, byte first, byte count) => Find(address)?.Read(bank, first, count);

        public bool WriteMemory(byte address, ushort bank, byte first, byte[] data) => Find(address)?.Write(bank, first, data) ?? false;

        public void SetMemoryBankLock(byte address, ushort bank, bool locked) => Find(address)?.SetLock(bank, locked);

        private SimulatedDaliDriver Find(byte address) =>
            address == NetworkNode.NoShortAddress ? null : Drivers.FirstOrDefault(driver => driver.ShortAddress == address);
    }

    /// <summary>
    /// An NFC reader with at most one simulated driver in its field.
    /// </summary>
    public class SimulatedNfcReader : SimulatedInterfaceHardware, INfcReader
    {
        public SimulatedNfcReader() : base("NFC reader", "NFC USB")
        {
        }

        public SimulatedDaliDriver Driver { get; set; }

        public DeviceIdentity QueryIdentity() => Driver?.Identity;

        public DeviceProperties QueryProperties() => Driver?.Properties;

        public void SetAccessLevel(bool raised) => Driver?.SetAccessLevel(raised);

        public byte[] ReadMemory(ushort bank, byte first, byte count) => Driver?.Read(bank, first, count);

        public bool WriteMemory(ushort bank, byte first, byte[] data) => Driver?.Write(bank, first, data) ?? false;

        public void SetMemoryBankLock(ushort bank, bool locked) => Driver?.SetLock(bank, locked);
    }

    /// <summary>
    /// The interface hardware itself, on the one port it is plugged in. Its application has no
    /// unique id: the stand-in holds no hardware key.
    /// </summary>
    public abstract class SimulatedInterfaceHardware : IInterfaceHardware
    {
        protected SimulatedInterfaceHardware(string port, string name)
        {
            Name = name;
            Ports = new List<string> { port };
            ConnectedPort = port;
        }

        public string Name { get; }

        public string ApplicationUniqueId => string.Empty;

        public string FirmwareVersion => "1.0";

        public string HardwareVersion => "1";

        public IList<string> Ports { get; }

        public string ConnectedPort { get; }
    }

    /// <summary>
    /// A driver: its short address, its identity and properties, and its memory banks as bytes.
    /// Every bank starts locked; a locked bank answers reads and refuses writes.
    /// </summary>
    public class SimulatedDaliDriver
    {
        private readonly Dictionary<ushort, byte[]> _memoryBanks = new Dictionary<ushort, byte[]>();
        private readonly HashSet<ushort> _unlockedBanks = new HashSet<ushort>();

        public SimulatedDaliDriver(byte shortAddress, string identity)
        {
            ShortAddress = shortAddress;
            Identity = new DeviceIdentity { DeviceIdentifier = identity };
        }

        public byte ShortAddress { get; set; }

        public DeviceIdentity Identity { get; set; }

        public DeviceProperties Properties { get; set; } = new DeviceProperties();

        /// <summary>
        /// Raised by the program before it configures the driver, and lowered after.
        /// </summary>
        public bool AccessLevelRaised { get; private set; }

        public IEnumerable<ushort> MemoryBanks => _memoryBanks.Keys;

        public void SetMemoryBank(ushort bank, byte[] bytes) => _memoryBanks[bank] = (byte[])bytes.Clone();

        public byte[] MemoryBank(ushort bank) => (byte[])_memoryBanks[bank].Clone();

        public bool IsLocked(ushort bank) => !_unlockedBanks.Contains(bank);

        internal void SetAccessLevel(bool raised) => AccessLevelRaised = raised;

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
