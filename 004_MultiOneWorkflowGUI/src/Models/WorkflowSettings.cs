/*
 * Holds the user's settings as an XML-serialized class whose initializers supply the defaults for
 * anything the file omits. WorkflowSettingsManager keeps one instance: Load replaces it from the
 * settings file next to the program, and Save writes it back with XmlSerializer. ApplyTo then
 * copies the values into a WorkflowStorage and calls LoadWorkflowConfiguration last, so Load must
 * run before ApplyTo for the file's values to count. A failed read leaves a fresh default instance
 * in place and passes XmlSerializer's exception to the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using CommLayerInterface;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace MultiOneWorkflowGUI.Models
{
    /// <summary>
    /// The user's settings, kept between runs: the connection, the preferences and the workflow
    /// configuration of the local preferences.
    /// </summary>
    public class WorkflowSettings
    {
        public bool StartMaximized { get; set; }

        /// <summary>
        /// Defaults to DALI when the file does not name a protocol.
        /// </summary>
        public CommType SelectedProtocol { get; set; } = CommType.CommTypeDali;

        /// <summary>
        /// Empty rather than null, so ApplyTo copies an empty string into storage when the file
        /// omits this value.
        /// </summary>
        public string SelectedInterface { get; set; } = string.Empty;

        public string SelectedPort { get; set; } = string.Empty;

        /// <summary>
        /// The devices file of the simulated drivers (stubs/SimulatedDevices.cs), next to the
        /// program unless the path is rooted.
        /// </summary>
        public string SimulatedDevicesFile { get; set; } = "devices.xml";

        public string SelectedLanguage { get; set; } = string.Empty;

        public bool DisplayFeatures { get; set; }

        public FeatureFileSelectionMode FeatureFileSelectionMode { get; set; }

        public string BarcodeReadingFeaturesFilesLocation { get; set; } = string.Empty;

        public bool CheckUniqueId { get; set; }

        /// <summary>
        /// Defaults to single-shot configuration.
        /// </summary>
        public DeviceConfigurationMode ConfigurationMode { get; set; } = DeviceConfigurationMode.SingleShot;

        /// <summary>
        /// While true, ApplyTo ignores UseWorkflowConfig and copies the seven device options below
        /// into the workflow configuration.
        /// </summary>
        public bool UseLocalPreferences { get; set; } = true;

        /// <summary>
        /// Takes effect only when UseLocalPreferences is false.
        /// </summary>
        public bool UseWorkflowConfig { get; set; }

        public string WorkflowConfigurationFileLocation { get; set; } = string.Empty;

        /// <summary>
        /// This and the Dali options down to DaliFactoryNew reach storage only when
        /// UseLocalPreferences is true.
        /// </summary>
        public bool CheckDeviceModel { get; set; }

        public bool DaliVerify { get; set; }

        public bool DaliIdentifyAlways { get; set; }

        public bool DaliMultipleDevice { get; set; }

        public bool DaliCheckDevicePresent { get; set; }

        public bool DaliCommissionAll { get; set; }

        public bool DaliFactoryNew { get; set; }

        public string SupportedDevicesFileLocation { get; set; } = string.Empty;

        public string SchedulerFileLocation { get; set; } = string.Empty;

        public bool DataLoggingEnabled { get; set; }

        public string DataLoggingFileLocation { get; set; } = string.Empty;

        public DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency { get; set; }

        public bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        /// <summary>
        /// Copied to the storage's DataLoggingSpecificData.
        /// </summary>
        public bool DataLoggingUseCustomData { get; set; }

        /// <summary>
        /// Copied to the storage's LabelDataPrinterEnable.
        /// </summary>
        public bool DirectPrinting { get; set; }

        public string LabelPrinter { get; set; } = string.Empty;

        public bool LabelDataEnabled { get; set; }

        /// <summary>
        /// Reaches storage only while LabelDataEnabled is true.
        /// </summary>
        public string LabelDataLocation { get; set; } = string.Empty;

        public LabelLayout LabelLayout { get; set; } = new LabelLayout();

        /// <summary>
        /// Fills the storage from the settings. The workflow configuration comes from the local
        /// preferences, or else from the workflow configuration file when one is used; it is then
        /// checked for the protocol. A file that cannot be parsed throws.
        /// </summary>
        public void ApplyTo(WorkflowStorage storage)
        {
            storage.CommunicationType = SelectedProtocol;
            storage.SelectedInterface = SelectedInterface;
            storage.SelectedPort = SelectedPort;
            storage.SelectedLanguage = SelectedLanguage;
            storage.DisplayFeatures = DisplayFeatures;
            storage.FeatureFileSelectionMode = FeatureFileSelectionMode;
            storage.BarcodeReadingFeaturesFilesLocation = BarcodeReadingFeaturesFilesLocation;
            storage.CheckUniqueId = CheckUniqueId;
            storage.ConfigurationMode = ConfigurationMode;
            storage.UseLocalPreferences = UseLocalPreferences;
            // The local preferences win: with UseLocalPreferences true and UseWorkflowConfig true
            // this is false; only false and true gives true.
            storage.UseWorkflowConfigFile = !UseLocalPreferences && UseWorkflowConfig;
            storage.WorkflowConfigurationFileLocation = WorkflowConfigurationFileLocation;
            storage.SupportedDevicesFileLocation = SupportedDevicesFileLocation;
            storage.SchedulerFileLocation = SchedulerFileLocation;
            storage.DataLoggingEnabled = DataLoggingEnabled;
            storage.DataLoggingFileLocation = DataLoggingFileLocation;
            storage.DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency;
            storage.DataLoggingReadDevicePropertiesEnabled = DataLoggingReadDevicePropertiesEnabled;
            storage.DataLoggingSpecificData = DataLoggingUseCustomData;
            storage.LabelDataPrinterEnable = DirectPrinting;
            storage.LabelDataPrinter = LabelPrinter;
            // With LabelDataEnabled false the location is stored as empty even if one is saved,
            // e.g. a saved path with the flag off becomes an empty string.
            storage.LabelDataFileLocation = LabelDataEnabled ? LabelDataLocation : string.Empty;
            storage.LabelLayout = LabelLayout;
            // A fresh configuration on each call drops values from any earlier apply; without
            // local preferences it keeps WorkflowConfiguration's own defaults.
            storage.WorkflowConfiguration = new WorkflowConfiguration();
            if (UseLocalPreferences)
            {
                storage.WorkflowConfiguration.CheckDeviceModel = CheckDeviceModel;
                storage.WorkflowConfiguration.WriteAndVerify = DaliVerify;
                storage.WorkflowConfiguration.IdentifyAlways = DaliIdentifyAlways;
                storage.WorkflowConfiguration.MultipleDeviceConfiguring = DaliMultipleDevice;
                storage.WorkflowConfiguration.CheckDevicePresent = DaliCheckDevicePresent;
                storage.WorkflowConfiguration.CommissionAll = DaliCommissionAll;
                storage.WorkflowConfiguration.DaliFactoryNew = DaliFactoryNew;
            }

            // Called last, once storage holds every value copied above; its exceptions pass to the
            // caller.
            storage.LoadWorkflowConfiguration();
        }
    }

    /// <summary>
    /// Keeps the settings in a file next to the program.
    /// </summary>
    public static class WorkflowSettingsManager
    {
        /// <summary>
        /// Settable, so another path can be set before Load or Save.
        /// </summary>
        public static string SettingsFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkflowSettings.xml");

        /// <summary>
        /// Starts with defaults, so code that reads it before Load sees them; only Load replaces
        /// it.
        /// </summary>
        public static WorkflowSettings Settings { get; private set; } = new WorkflowSettings();

        /// <summary>
        /// Reads the settings file; without one the settings keep their defaults. A file that
        /// cannot be read throws, and the settings keep their defaults.
        /// </summary>
        public static void Load()
        {
            // Reset first, so a missing file or a failed Deserialize leaves defaults rather than
            // the values read earlier.
            Settings = new WorkflowSettings();
            if (File.Exists(SettingsFile))
            {
                // The using block closes the file even when Deserialize throws.
                using (var stream = File.OpenRead(SettingsFile))
                {
                    Settings = (WorkflowSettings)new XmlSerializer(typeof(WorkflowSettings)).Deserialize(stream);
                }
            }
        }

        /// <summary>
        /// File.Create overwrites any existing file with the current Settings.
        /// </summary>
        public static void Save()
        {
            using (var stream = File.Create(SettingsFile))
            {
                new XmlSerializer(typeof(WorkflowSettings)).Serialize(stream, Settings);
            }
        }
    }
}
