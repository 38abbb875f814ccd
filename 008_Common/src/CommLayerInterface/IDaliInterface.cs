namespace CommLayerInterface
{
    /// <summary>
    /// The interface hardware on the DALI bus. A driver is addressed by its short address; a read
    /// it does not answer gives null, a write it does not accept gives false.
    /// </summary>
    public interface IDaliInterface
    {
        byte[] ReadMemory(byte address, ushort bank, byte first, byte count);

        bool WriteMemory(byte address, ushort bank, byte first, byte[] data);

        void SetMemoryBankLock(byte address, ushort bank, bool locked);
    }
}
