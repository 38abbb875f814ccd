namespace DeviceLayerInterface
{
    /// <summary>
    /// The properties a device reports about itself; each feature reads its own part.
    /// </summary>
    public interface IDeviceProperties
    {
    }
}
