using DeviceLayerInterface.FeatureProperties;

namespace CommLayerInterface
{
    /// <summary>
    /// What a driver tells about itself when it is identified.
    /// </summary>
    public class DeviceIdentity
    {
        public string DeviceName { get; set; } = string.Empty;

        public string DeviceVersion { get; set; } = string.Empty;

        public string HardwareVersion { get; set; } = string.Empty;

        public string FirmwareRevision { get; set; } = string.Empty;

        /// <summary>
        /// The driver's unique id.
        /// </summary>
        public string DeviceIdentifier { get; set; } = string.Empty;

        public string TwelveNc { get; set; } = string.Empty;

        public bool OemWriteProtected { get; set; }

        public string DisplayName => DeviceName + " " + DeviceVersion;
    }

    /// <summary>
    /// The properties a driver reports; a value it does not report is null.
    /// </summary>
    public class DeviceProperties : IPropertiesDali209
    {
        public int? Dali209TCPhysicalCoolest { get; set; }

        public int? Dali209TCPhysicalWarmest { get; set; }
    }
}
