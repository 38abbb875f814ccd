namespace QuarkStringsLightNg
{
    /// <summary>
    /// The ids a feature plug-in is asked for its scripts by.
    /// </summary>
    public static class FeatureScripts
    {
        public const string COMMISSIONING = "Commissioning";
    }
}
