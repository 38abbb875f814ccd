using System.Globalization;
using System.Resources;

namespace Languages.Resources
{
    /// <summary>
    /// Texts of the program's components, looked up in ComponentStrings.resx.
    /// </summary>
    public class ComponentStrings
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Created on first access and reused afterwards; the base name must match the embedded
        /// resource.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("Languages.Resources.ComponentStrings", typeof(ComponentStrings).Assembly));

        /// <summary>
        /// A null culture makes lookups use the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns null when the key is missing.
        /// </summary>
        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// nameof makes each property name its resource key.
        /// </summary>
        public static string BarcodeScanning_FilesWithDifferentExtensionAreFound => Get(nameof(BarcodeScanning_FilesWithDifferentExtensionAreFound));
        public static string BarcodeScanning_ScannedFileDoesNotExist => Get(nameof(BarcodeScanning_ScannedFileDoesNotExist));
        public static string Generic_Button_Hide => Get(nameof(Generic_Button_Hide));
        public static string Generic_Button_Show => Get(nameof(Generic_Button_Show));
    }
}
