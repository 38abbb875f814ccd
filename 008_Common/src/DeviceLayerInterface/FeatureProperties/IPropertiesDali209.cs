namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The colour-temperature limits a DALI 209 device reports; null when it reports none.
    /// </summary>
    public interface IPropertiesDali209 : IDeviceProperties
    {
        int? Dali209TCPhysicalCoolest { get; }

        int? Dali209TCPhysicalWarmest { get; }
    }
}
