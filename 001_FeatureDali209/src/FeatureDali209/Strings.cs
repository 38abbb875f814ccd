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

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("FeatureDali209.Strings", typeof(Strings).Assembly));

        internal static CultureInfo Culture { get; set; }

        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        internal static string DataModelDifferentType => Get(nameof(DataModelDifferentType));
        internal static string LocalizedMessage01 => Get(nameof(LocalizedMessage01));
        internal static string LocalizedMessage02 => Get(nameof(LocalizedMessage02));
        internal static string LocalizedMessage03 => Get(nameof(LocalizedMessage03));
        internal static string LocalizedMessage09 => Get(nameof(LocalizedMessage09));
        internal static string LocalizedMessage10 => Get(nameof(LocalizedMessage10));
        internal static string LocalizedMessage11 => Get(nameof(LocalizedMessage11));
        internal static string LocalizedMessage12 => Get(nameof(LocalizedMessage12));
        internal static string LocalizedMessage13 => Get(nameof(LocalizedMessage13));
        internal static string LocalizedMessage14 => Get(nameof(LocalizedMessage14));
        internal static string LocalizedMessage15 => Get(nameof(LocalizedMessage15));
        internal static string LocalizedMessage16 => Get(nameof(LocalizedMessage16));
        internal static string LocalizedMessage17 => Get(nameof(LocalizedMessage17));
        internal static string LocalizedMessage18 => Get(nameof(LocalizedMessage18));
        internal static string LocalizedMessage19 => Get(nameof(LocalizedMessage19));
        internal static string LocalizedMessage20 => Get(nameof(LocalizedMessage20));
        internal static string LocalizedMessage21 => Get(nameof(LocalizedMessage21));
        internal static string LocalizedMessage22 => Get(nameof(LocalizedMessage22));
        internal static string LocalizedMessage23 => Get(nameof(LocalizedMessage23));
        internal static string LocalizedMessage24 => Get(nameof(LocalizedMessage24));
        internal static string LocalizedMessage25 => Get(nameof(LocalizedMessage25));
        internal static string LocalizedMessage26 => Get(nameof(LocalizedMessage26));
    }
}
