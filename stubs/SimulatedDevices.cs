// Stand-in for the device: the contents of the simulated drivers, kept in a file between runs.
using System;
using System.Linq;
using System.Xml.Linq;
using CommLayerInterface;

namespace Stubs
{
    /// <summary>
    /// The simulated DALI bus and NFC reader with their drivers, read from a devices file and
    /// written back to it, so that what a run did to the drivers can be read from the file.
    /// Each driver is an element with its short address, identity and properties as attributes
    /// and a MemoryBank element (number, bytes in hex) per bank.
    /// </summary>
    public class SimulatedDevices
    {
        public SimulatedDaliInterface DaliInterface { get; } = new SimulatedDaliInterface();

        public SimulatedNfcReader NfcReader { get; } = new SimulatedNfcReader();

        public static SimulatedDevices Load(string path)
        {
            var root = XDocument.Load(path).Root;
            var devices = new SimulatedDevices();
            devices.DaliInterface.Drivers.AddRange(root.Element("DaliBus")?.Elements("Driver").Select(ReadDriver) ?? Enumerable.Empty<SimulatedDaliDriver>());
            devices.NfcReader.Driver = root.Element("NfcReader")?.Elements("Driver").Select(ReadDriver).FirstOrDefault();
            return devices;
        }

        public void Save(string path)
        {
            new XDocument(new XElement("SimulatedDevices",
                new XElement("DaliBus", DaliInterface.Drivers.Select(WriteDriver)),
                new XElement("NfcReader", NfcReader.Driver == null ? null : WriteDriver(NfcReader.Driver)))).Save(path);
        }

        private static SimulatedDaliDriver ReadDriver(XElement element)
        {
            string Text(string name) => (string)element.Attribute(name) ?? string.Empty;
            var driver = new SimulatedDaliDriver((byte?)(int?)element.Attribute("ShortAddress") ?? 255, Text("DeviceIdentifier"))
            {
                Identity = new DeviceIdentity
                {
                    DeviceName = Text("DeviceName"),
                    DeviceVersion = Text("DeviceVersion"),
                    HardwareVersion = Text("HardwareVersion"),
                    FirmwareRevision = Text("FirmwareRevision"),
                    DeviceIdentifier = Text("DeviceIdentifier"),
                    TwelveNc = Text("TwelveNc"),
                    OemWriteProtected = (bool?)element.Attribute("OemWriteProtected") ?? false
                },
                Properties = new DeviceProperties
                {
                    Dali209TCPhysicalCoolest = (int?)element.Attribute("TcPhysicalCoolest"),
                    Dali209TCPhysicalWarmest = (int?)element.Attribute("TcPhysicalWarmest")
                }
            };
            foreach (var bank in element.Elements("MemoryBank"))
            {
                var hex = bank.Value.Trim();
                driver.SetMemoryBank((ushort)(int)bank.Attribute("Number"),
                    Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray());
            }

            return driver;
        }

        private static XElement WriteDriver(SimulatedDaliDriver driver)
        {
            var identity = driver.Identity;
            return new XElement("Driver",
                new XAttribute("ShortAddress", driver.ShortAddress),
                new XAttribute("DeviceName", identity.DeviceName),
                new XAttribute("DeviceVersion", identity.DeviceVersion),
                new XAttribute("HardwareVersion", identity.HardwareVersion),
                new XAttribute("FirmwareRevision", identity.FirmwareRevision),
                new XAttribute("DeviceIdentifier", identity.DeviceIdentifier),
                new XAttribute("TwelveNc", identity.TwelveNc),
                new XAttribute("OemWriteProtected", identity.OemWriteProtected),
                driver.Properties.Dali209TCPhysicalCoolest == null ? null : new XAttribute("TcPhysicalCoolest", driver.Properties.Dali209TCPhysicalCoolest),
                driver.Properties.Dali209TCPhysicalWarmest == null ? null : new XAttribute("TcPhysicalWarmest", driver.Properties.Dali209TCPhysicalWarmest),
                driver.MemoryBanks.Select(bank => new XElement("MemoryBank", new XAttribute("Number", bank),
                    BitConverter.ToString(driver.MemoryBank(bank)).Replace("-", string.Empty))));
        }
    }
}
