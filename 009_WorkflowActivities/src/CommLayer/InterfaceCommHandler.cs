/*
 * Base for the protocol handlers that reports on the interface hardware they talk through. Name,
 * ids, versions and port list are read from the hardware object on every call and never cached.
 * Connection state combines the hardware's connected port with a local disconnected flag.
 * Disconnect and Reconnect change that flag and then raise ConnectionStatusChanged with the status
 * recomputed.
 */
using System;
using System.Linq;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// What every handler tells of the interface hardware it talks through: its name, ids,
    /// versions, ports and whether it is connected.
    /// </summary>
    public abstract class InterfaceCommHandler
    {
        /// <summary>
        /// Set once from the derived handler's constructor and read by every getter below.
        /// </summary>
        private readonly IInterfaceHardware _hardware;
        /// <summary>
        /// False after construction; only Disconnect sets it and only Reconnect clears it.
        /// </summary>
        private bool _disconnected;

        protected InterfaceCommHandler(IInterfaceHardware hardware)
        {
            _hardware = hardware;
        }

        public event EventHandler<ConnectionEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// The interface to choose, with its ports.
        /// </summary>
        public CommunicationSetting Settings => new CommunicationSetting
        {
            Groups =
            {
                new SettingsGroup
                {
                    // A new tree is built on each read: one group with one select-interface item
                    // named after the hardware, holding one entry of that name whose single child
                    // lists each port as an item.
                    Values =
                    {
                        new ItemValue
                        {
                            Name = _hardware.Name,
                            ItemType = SettingsType.SettingsSelectInterface,
                            Items = new[]
                            {
                                new ItemValue
                                {
                                    Name = _hardware.Name,
                                    Items = new[] { new ItemValue { Items = _hardware.Ports.Select(port => new ItemValue { Name = port }).ToArray() } }
                                }
                            }
                        }
                    }
                }
            }
        };

        public string GetApplication() => _hardware.Name;

        public string GetApplicationUniqueId() => _hardware.ApplicationUniqueId;

        public string GetVersion() => _hardware.FirmwareVersion;

        public object GetHardwareVersion() => _hardware.HardwareVersion;

        /// <summary>
        /// NotConnected when Disconnect was called or the hardware's port is null or empty; a
        /// non-empty port with the flag clear gives Connected.
        /// </summary>
        public ConnectionStatus GetConnectionStatus() => new ConnectionStatus
        {
            ConnectedInterface = _hardware.Name,
            ConnectedPort = _hardware.ConnectedPort,
            InterfaceConnectionStatus = _disconnected || string.IsNullOrEmpty(_hardware.ConnectedPort)
                ? InterfaceConnectionStatus.NotConnected : InterfaceConnectionStatus.Connected
        };

        /// <summary>
        /// Ends the connection to the interface until the protocol is connected again.
        /// </summary>
        public void Disconnect()
        {
            // The flag is set before the event is raised so handlers calling GetConnectionStatus
            // already see NotConnected; the event fires even if the handler was already
            // disconnected.
            _disconnected = true;
            ConnectionStatusChanged?.Invoke(this, new ConnectionEventArgs(GetConnectionStatus()));
        }

        /// <summary>
        /// Internal, so only code in this assembly can clear the flag; Connected still needs a
        /// non-empty port.
        /// </summary>
        internal void Reconnect()
        {
            _disconnected = false;
            ConnectionStatusChanged?.Invoke(this, new ConnectionEventArgs(GetConnectionStatus()));
        }
    }
}
