/*
 * Gives typed access to NonLocalizableStrings.resx: the ResourceManager is built on first use from
 * the resource base name and this assembly, and each property returns the string stored under its
 * own name for Culture, or null when no such entry exists. No property caches its text, so each
 * read looks it up again.
 */
using System.Globalization;
using System.Resources;

namespace MultiOneWorkflowGUI.Resources
{
    /// <summary>
    /// Looks up the texts of NonLocalizableStrings.resx.
    /// </summary>
    internal static class NonLocalizableStrings
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Built lazily and then kept, so later reads reuse the same manager.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("MultiOneWorkflowGUI.Resources.NonLocalizableStrings", typeof(NonLocalizableStrings).Assembly));

        /// <summary>
        /// Left null, lookups use the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The key comes from nameof, so renaming a property changes the entry it looks up and it
        /// returns null unless the resx entry is renamed too.
        /// </summary>
        public static string ActivationViewModel_TitleBeforeApplicationRuns => ResourceManager.GetString(nameof(ActivationViewModel_TitleBeforeApplicationRuns), Culture);

        public static string ActivationViewModel_TitleWhileApplicationRuns => ResourceManager.GetString(nameof(ActivationViewModel_TitleWhileApplicationRuns), Culture);

        public static string ActivationViewModel_StartMultiOne => ResourceManager.GetString(nameof(ActivationViewModel_StartMultiOne), Culture);

        public static string ActivationViewModel_Restart => ResourceManager.GetString(nameof(ActivationViewModel_Restart), Culture);

        public static string ActivationViewModel_Close => ResourceManager.GetString(nameof(ActivationViewModel_Close), Culture);

        public static string ActivationViewModel_ConfirmDeactivateTitle => ResourceManager.GetString(nameof(ActivationViewModel_ConfirmDeactivateTitle), Culture);

        public static string ActivationViewModel_ConfirmDeactivateText => ResourceManager.GetString(nameof(ActivationViewModel_ConfirmDeactivateText), Culture);

        /// <summary>
        /// Like the others, this returns null when the resx has no entry under this name.
        /// </summary>
        public static string ConnectionSettingsViewModel_DaliInterfaceString => ResourceManager.GetString(nameof(ConnectionSettingsViewModel_DaliInterfaceString), Culture);

    }
}
