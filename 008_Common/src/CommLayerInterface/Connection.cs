using System;
using System.Collections.Generic;

namespace CommLayerInterface
{
    /// <summary>
    /// The interface hardware the program is connected to: its name, unique id, versions and
    /// ports.
    /// </summary>
    public interface IInterfaceHardware
    {
        string Name { get; }

        /// <summary>
        /// The unique id of the interface's application; empty when it has none.
        /// </summary>
        string ApplicationUniqueId { get; }

        string FirmwareVersion { get; }

        string HardwareVersion { get; }

        IList<string> Ports { get; }

        /// <summary>
        /// The port the interface is connected on; empty when it is not connected.
        /// </summary>
        string ConnectedPort { get; }
    }

    public enum InterfaceConnectionStatus
    {
        NotConnected,
        Connected,
        Identified
    }

    public class ConnectionStatus
    {
        public string ConnectedPort { get; set; }

        public string ConnectedInterface { get; set; }

        public InterfaceConnectionStatus InterfaceConnectionStatus { get; set; }
    }

    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(ConnectionStatus status)
        {
            Status = status;
        }

        public ConnectionStatus Status { get; private set; }
    }

    public enum SettingsType
    {
        SettingsSelectInterface
    }

    /// <summary>
    /// A setting of a protocol: a value, or a choice among its items.
    /// </summary>
    public class ItemValue
    {
        public string Name { get; set; }

        public SettingsType ItemType { get; set; }

        public ItemValue[] Items { get; set; }
    }

    public class SettingsGroup
    {
        public List<ItemValue> Values { get; set; } = new List<ItemValue>();
    }

    /// <summary>
    /// The settings of a protocol, in groups. An interface choice lists each interface with, under
    /// it, the list of its ports.
    /// </summary>
    public class CommunicationSetting
    {
        public List<SettingsGroup> Groups { get; set; } = new List<SettingsGroup>();
    }
}
