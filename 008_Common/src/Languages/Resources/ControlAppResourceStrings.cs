using System.Globalization;
using System.Resources;

namespace Languages.Resources
{
    /// <summary>
    /// Texts of the application's controls, looked up in ControlAppResourceStrings.resx.
    /// </summary>
    public class ControlAppResourceStrings
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Created on first access and reused afterwards; the base name must match the embedded
        /// resource.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("Languages.Resources.ControlAppResourceStrings", typeof(ControlAppResourceStrings).Assembly));

        /// <summary>
        /// A null culture makes lookups use the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The property name is the key looked up in the resx.
        /// </summary>
        public static string No_Text => ResourceManager.GetString(nameof(No_Text), Culture);

        public static string Yes_Text => ResourceManager.GetString(nameof(Yes_Text), Culture);
    }
}
