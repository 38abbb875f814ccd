/*
 * Exposes the feature's localized texts as static properties, each of which looks up its own name
 * in a ResourceManager created on first use. Setting Culture changes the language of every later
 * lookup; while it is null, the current UI culture is used.
 */
using System.Globalization;
using System.Resources;

namespace FeatureDali209
{
    /// <summary>
    /// The feature's texts, looked up in Strings.resx.
    /// </summary>
    internal class Strings
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// The base name must match the embedded resource's namespace-qualified name, or lookups
        /// throw MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("FeatureDali209.Strings", typeof(Strings).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every call reads the resource anew, so a change to Culture takes effect at once, and a
        /// name absent from the resources yields null.
        /// </summary>
        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// nameof ties each property to a key of the same name, so renaming a property without its
        /// key makes it return null.
        /// </summary>
        internal static string DataModelDifferentType => Get(nameof(DataModelDifferentType));
        internal static string CCTCoolestLabel => Get(nameof(CCTCoolestLabel));
        internal static string CCTStepLabel => Get(nameof(CCTStepLabel));
        internal static string CCTWarmestLabel => Get(nameof(CCTWarmestLabel));
        internal static string PowerOnCCTLabel => Get(nameof(PowerOnCCTLabel));
        /// <summary>
        /// Scene labels run from 0 to 15, sixteen in all, listed alphabetically rather than
        /// numerically.
        /// </summary>
        internal static string Scene0Label => Get(nameof(Scene0Label));
        internal static string Scene1Label => Get(nameof(Scene1Label));
        internal static string Scene10Label => Get(nameof(Scene10Label));
        internal static string Scene11Label => Get(nameof(Scene11Label));
        internal static string Scene12Label => Get(nameof(Scene12Label));
        internal static string Scene13Label => Get(nameof(Scene13Label));
        internal static string Scene14Label => Get(nameof(Scene14Label));
        internal static string Scene15Label => Get(nameof(Scene15Label));
        internal static string Scene2Label => Get(nameof(Scene2Label));
        internal static string Scene3Label => Get(nameof(Scene3Label));
        internal static string Scene4Label => Get(nameof(Scene4Label));
        internal static string Scene5Label => Get(nameof(Scene5Label));
        internal static string Scene6Label => Get(nameof(Scene6Label));
        internal static string Scene7Label => Get(nameof(Scene7Label));
        internal static string Scene8Label => Get(nameof(Scene8Label));
        internal static string Scene9Label => Get(nameof(Scene9Label));
        internal static string SystemFailureCCTLabel => Get(nameof(SystemFailureCCTLabel));
    }
}
