/*
 * Exposes the texts of Resources.resx through one ResourceManager made on first use; each text
 * property looks up its own name under the settable Culture, and each status icon read returns a
 * new blank bitmap.
 */
using System.Globalization;
using System.Resources;

namespace MultiOneWorkflowGUI.Properties
{
    /// <summary>
    /// Looks up the texts of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Created on the first read and reused for later lookups.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("MultiOneWorkflowGUI.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Left null, lookups use the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string manualFile => ResourceManager.GetString(nameof(manualFile), Culture);

        public static string EULA => ResourceManager.GetString(nameof(EULA), Culture);

        public static string gettingStartedFile => ResourceManager.GetString(nameof(gettingStartedFile), Culture);

        /// <summary>
        /// The connection status icons, both blank 16 x 16 bitmaps.
        /// </summary>
        public static System.Drawing.Bitmap connectionOk => new System.Drawing.Bitmap(16, 16);

        /// <summary>
        /// A new bitmap on each read, so each caller gets its own instance to dispose.
        /// </summary>
        public static System.Drawing.Bitmap connectionError => new System.Drawing.Bitmap(16, 16);
    }
}
