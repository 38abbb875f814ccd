using System.Globalization;
using System.Resources;

namespace Languages.Resources
{
    /// <summary>
    /// The workflow's messages, looked up in WorkflowStrings.resx.
    /// </summary>
    public class WorkflowStrings
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Created on first access and reused afterwards. The base name must match the embedded
        /// resource's namespace and file name, or lookups throw MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("Languages.Resources.WorkflowStrings", typeof(WorkflowStrings).Assembly));

        /// <summary>
        /// A null culture makes lookups use the current UI culture. A culture without its own text
        /// falls back to the neutral resources.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns null when a key is missing, so a misspelt key appears as a missing message
        /// rather than an exception.
        /// </summary>
        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// nameof makes each property name the resource key, so renaming a property here requires
        /// the same rename in WorkflowStrings.resx.
        /// </summary>
        public static string WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll => Get(nameof(WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll));
        public static string WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify => Get(nameof(WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify));
        public static string WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew => Get(nameof(WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew));
        public static string WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist => Get(nameof(WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist));
        public static string WorkflowFileValidator_InvalidProtocolProvided => Get(nameof(WorkflowFileValidator_InvalidProtocolProvided));
        /// <summary>
        /// Message keys for the workflow file parser; each one must exist in the resx.
        /// </summary>
        public static string WorkflowFileParser_InvalidArguments => Get(nameof(WorkflowFileParser_InvalidArguments));
        public static string WorkflowFileParser_WorkflowFileNotFound => Get(nameof(WorkflowFileParser_WorkflowFileNotFound));
        public static string WorkflowFileParser_WorkflowFilePathNotFound => Get(nameof(WorkflowFileParser_WorkflowFilePathNotFound));
        public static string WorkflowCore_WorkflowFileCouldNotBeParsed => Get(nameof(WorkflowCore_WorkflowFileCouldNotBeParsed));
        public static string WorkflowFileParser_InvalidLineInFile => Get(nameof(WorkflowFileParser_InvalidLineInFile));
        public static string WorkflowFileParser_InvalidParameterInFile => Get(nameof(WorkflowFileParser_InvalidParameterInFile));
        public static string WorkflowFileParser_TooManyFieldsInFile => Get(nameof(WorkflowFileParser_TooManyFieldsInFile));
        /// <summary>
        /// From here the keys carry the name of the view model or page that shows them.
        /// </summary>
        public static string AboutViewModel_ErrorGettingVersionNumber => Get(nameof(AboutViewModel_ErrorGettingVersionNumber));
        public static string BatchSizeValidationRule_EnterValueBetween => Get(nameof(BatchSizeValidationRule_EnterValueBetween));
        public static string ConnectionSettingsViewModel_Error => Get(nameof(ConnectionSettingsViewModel_Error));
        public static string ConnectionSettingsViewModel_Error_SavingConnectionSettings => Get(nameof(ConnectionSettingsViewModel_Error_SavingConnectionSettings));
        public static string ConnectionSettingsViewModel_SelectedPortDali => Get(nameof(ConnectionSettingsViewModel_SelectedPortDali));
        public static string ConnectionSettingsViewModel_SelectedPortNfc => Get(nameof(ConnectionSettingsViewModel_SelectedPortNfc));
        public static string Generic_No => Get(nameof(Generic_No));
        public static string Generic_Yes => Get(nameof(Generic_Yes));
        public static string MainViewModel_Connected => Get(nameof(MainViewModel_Connected));
        public static string MainViewModel_DocumentMissing => Get(nameof(MainViewModel_DocumentMissing));
        public static string MainViewModel_DocumentNotFound => Get(nameof(MainViewModel_DocumentNotFound));
        public static string MainViewModel_NotConnected => Get(nameof(MainViewModel_NotConnected));
        public static string MainViewModel_UnableToOpenDocument => Get(nameof(MainViewModel_UnableToOpenDocument));
        public static string MainViewModel_UnableToOpenDocumentNoPDFReader => Get(nameof(MainViewModel_UnableToOpenDocumentNoPDFReader));
        /// <summary>
        /// The three configuration mode names each have their own key.
        /// </summary>
        public static string PreferencesViewModel_ConfigurationMode_BatchSize => Get(nameof(PreferencesViewModel_ConfigurationMode_BatchSize));
        public static string PreferencesViewModel_ConfigurationMode_SingleShot => Get(nameof(PreferencesViewModel_ConfigurationMode_SingleShot));
        public static string PreferencesViewModel_ConfigurationMode_Unlimited => Get(nameof(PreferencesViewModel_ConfigurationMode_Unlimited));
        public static string PreferencesViewModel_Error => Get(nameof(PreferencesViewModel_Error));
        public static string PreferencesViewModel_Error_SavingPreferences => Get(nameof(PreferencesViewModel_Error_SavingPreferences));
        /// <summary>
        /// One key per data logging file frequency.
        /// </summary>
        public static string PreferencesViewModel_FileGenerationFrequency_PerBatch => Get(nameof(PreferencesViewModel_FileGenerationFrequency_PerBatch));
        public static string PreferencesViewModel_FileGenerationFrequency_PerDay => Get(nameof(PreferencesViewModel_FileGenerationFrequency_PerDay));
        public static string PreferencesViewModel_FileGenerationFrequency_PerDevice => Get(nameof(PreferencesViewModel_FileGenerationFrequency_PerDevice));
        public static string PreferencesViewModel_FileGenerationFrequency_PerMonth => Get(nameof(PreferencesViewModel_FileGenerationFrequency_PerMonth));
        public static string PreferencesViewModel_FileGenerationFrequency_PerWeek => Get(nameof(PreferencesViewModel_FileGenerationFrequency_PerWeek));
        public static string PreferencesViewModel_MultiOneSchedulerFile => Get(nameof(PreferencesViewModel_MultiOneSchedulerFile));
        public static string PreferencesViewModel_SupportedDevices => Get(nameof(PreferencesViewModel_SupportedDevices));
        public static string PreferencesViewModel_WorkflowConfiguration => Get(nameof(PreferencesViewModel_WorkflowConfiguration));
        public static string PreferencesView_RestartDialog_Text => Get(nameof(PreferencesView_RestartDialog_Text));
        public static string PreferencesView_RestartDialog_Title => Get(nameof(PreferencesView_RestartDialog_Title));
        /// <summary>
        /// Startup page texts; each key needs an entry in the resx.
        /// </summary>
        public static string StartupPageViewModel_CheckDevicePresent => Get(nameof(StartupPageViewModel_CheckDevicePresent));
        public static string StartupPageViewModel_DaliFactoryNew => Get(nameof(StartupPageViewModel_DaliFactoryNew));
        public static string StartupPageViewModel_IdentifyEveryDevice => Get(nameof(StartupPageViewModel_IdentifyEveryDevice));
        public static string StartupPageViewModel_IdentifyOnlyOnce => Get(nameof(StartupPageViewModel_IdentifyOnlyOnce));
        public static string StartupPageViewModel_No => Get(nameof(StartupPageViewModel_No));
        public static string StartupPageViewModel_UsingCheckDeviceModel => Get(nameof(StartupPageViewModel_UsingCheckDeviceModel));
        public static string StartupPageViewModel_UsingCommissionAll => Get(nameof(StartupPageViewModel_UsingCommissionAll));
        public static string StartupPageViewModel_UsingIdentifyAlways => Get(nameof(StartupPageViewModel_UsingIdentifyAlways));
        public static string StartupPageViewModel_UsingMultipleDeviceConfiguring => Get(nameof(StartupPageViewModel_UsingMultipleDeviceConfiguring));
        public static string StartupPageViewModel_UsingWriteAndVerify => Get(nameof(StartupPageViewModel_UsingWriteAndVerify));
        public static string StartupPageViewModel_Yes => Get(nameof(StartupPageViewModel_Yes));
        public static string WizardPage_NotIncludedInFeatureFile => Get(nameof(WizardPage_NotIncludedInFeatureFile));
    }
}
