namespace CommLayerInterface
{
    /// <summary>
    /// The interface hardware on the DALI bus. A driver is addressed by its short address (255:
    /// none); a query or read it does not answer gives null, a write it does not accept gives
    /// false, and a command nobody takes is lost, as on the bus.
    /// </summary>
    public interface IDaliInterface : IInterfaceHardware
    {
        DeviceIdentity QueryIdentity(byte address);

        DeviceProperties QueryProperties(byte address);

        /// <summary>
        /// Gives each driver without a short address the lowest free one.
        /// </summary>
        void AssignShortAddresses();

        void SetShortAddress(byte address, byte newAddress);

        void SetAccessLevel(byte address, bool raised);

        byte[] ReadMemory(byte address, ushort bank, byte first, byte count);

        bool WriteMemory(byte address, ushort bank, byte first, byte[] data);

        void SetMemoryBankLock(byte address, ushort bank, bool locked);
    }

    /// <summary>
    /// The NFC reader; it talks to the one driver in its field, and answers like IDaliInterface
    /// when there is none.
    /// </summary>
    public interface INfcReader : IInterfaceHardware
    {
        DeviceIdentity QueryIdentity();

        DeviceProperties QueryProperties();

        void SetAccessLevel(bool raised);

        byte[] ReadMemory(ushort bank, byte first, byte count);

        bool WriteMemory(ushort bank, byte first, byte[] data);

        void SetMemoryBankLock(ushort bank, bool locked);
    }
}
