using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using NetworkLayout;

namespace CommLayerInterface
{
    /// <summary>
    /// Talks one protocol to the drivers on the connected interface.
    /// </summary>
    public interface ICommHandler
    {
        event EventHandler<ConnectionEventArgs> ConnectionStatusChanged;

        CommunicationSetting Settings { get; }

        string GetApplication();

        string GetApplicationUniqueId();

        string GetVersion();

        object GetHardwareVersion();

        ConnectionStatus GetConnectionStatus();

        void Disconnect();

        /// <summary>
        /// The drivers that answer to a short address.
        /// </summary>
        IList<NetworkNode> FindDevices();

        /// <summary>
        /// Gives each driver without a short address one.
        /// </summary>
        void AssignShortAddresses();

        DeviceIdentity Identify(NetworkNode node);

        IDeviceProperties ReadDeviceProperties(NetworkNode node);

        void SetShortAddress(NetworkNode node, byte shortAddress);

        void SetAccessLevel(NetworkNode node, bool raised);

        CommunicationMessage ReadMemoryBank(ushort bank, byte first, byte count, NetworkNode node);

        void WriteMemoryBank(ushort bank, byte first, byte[] data, NetworkNode node);

        void UnlockMemoryBank(ushort bank, NetworkNode node);

        void LockMemoryBank(ushort bank, NetworkNode node);
    }

    /// <summary>
    /// A driver's answer.
    /// </summary>
    public class CommunicationMessage
    {
        public CommunicationMessage(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }

    public enum ReadWriteStatus
    {
        Read,
        Write
    }
}
