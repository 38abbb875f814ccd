namespace DevLayer.Activity
{
    /// <summary>
    /// The outcome of configuring one device, as the data log records it.
    /// </summary>
    public enum ConfigurationResult
    {
        NotConfigured,
        Succeeded,
        Failed,
        Canceled,
        Skipped
    }
}
