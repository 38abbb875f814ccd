/*
 * Backs the configuration preferences page. The constructor copies the page's values out of
 * WorkflowStorage and WorkflowSettingsManager.Settings, the view binds to the properties, and
 * StorePreferences writes them back. The device check and DALI options are read only from
 * Settings. When stored, they always go to Settings and go to Storage.WorkflowConfiguration only
 * while local preferences are on. Only UseLocalPreferences, UseWorkflowConfigFile and the file
 * location picked through OpenWorkflowFileDialogCommand raise PropertyChanged; the other
 * properties change only through the binding.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;
using Languages;
using Languages.Resources;
using MultiOneWorkflowGUI.Models;
using Utility;
using WorkflowActivities.Storage;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels.Preferences
{
    /// <summary>
    /// Helps to manage the Preference Page
    /// </summary>
    internal class ConfigurationPreferencesViewModel : PreferencesTabItemGenericViewModel
        {
            /// <summary>
            /// Backing fields for the two properties whose setters raise PropertyChanged.
            /// </summary>
            private bool _useLocalPreferences;
            private bool _useWorkflowConfigFile;

            /// <summary>
            /// Constructor for the ConfigurationPreferencesViewModel class. Creates the ConfigurationPreferencesViewModel object.
            /// </summary>
            /// <param name="storage">Workflow Storage Object</param>
            public ConfigurationPreferencesViewModel(WorkflowStorage storage) :
                base(storage)
            {
                // The first six values come from Storage, the settings of the current workflow
                // run.
                this.CheckUniqueId = this.Storage.CheckUniqueId;
                this.DisplayFeatures = this.Storage.DisplayFeatures;
                this.ConfigurationMode = this.Storage.ConfigurationMode;
                this.WorkflowConfigurationFileLocation = this.Storage.WorkflowConfigurationFileLocation;
                this.UseLocalPreferences = this.Storage.UseLocalPreferences;
                this.UseWorkflowConfigFile = this.Storage.UseWorkflowConfigFile;
                // These seven options come from the general settings rather than from
                // Storage.WorkflowConfiguration, so the page opens with the values last stored to
                // Settings.
                this.CheckDeviceModel = WorkflowSettingsManager.Settings.CheckDeviceModel;
                this.DaliVerify = WorkflowSettingsManager.Settings.DaliVerify;
                this.DaliIdentifyAlways = WorkflowSettingsManager.Settings.DaliIdentifyAlways;
                this.DaliMultipleDevice = WorkflowSettingsManager.Settings.DaliMultipleDevice;
                this.DaliCheckDevicePresent = WorkflowSettingsManager.Settings.DaliCheckDevicePresent;
                this.DaliCommissionAll = WorkflowSettingsManager.Settings.DaliCommissionAll;
                this.DaliFactoryNew = WorkflowSettingsManager.Settings.DaliFactoryNew;
            }

            /// <summary>
            /// Gets a generic delegate command that is used to detect click events for Opening File Dialog Command.
            /// </summary>
            public ICommand OpenWorkflowFileDialogCommand
            {
                get
                {
                    // A new RelayCommand is built on every read, but each one runs the same dialog
                    // method.
                    return new RelayCommand(parameter => this.ChangeWorkflowConfigFileLocation());
                }
            }

            /// <summary>
            /// Plain auto-properties with no change notification, so setting them in code does not
            /// refresh the view.
            /// </summary>
            public bool DaliVerify { get; set; }

            public bool DaliIdentifyAlways { get; set; }

            public bool DaliMultipleDevice { get; set; }

            public bool DaliCheckDevicePresent { get; set; }

            public bool DaliCommissionAll { get; set; }

            public bool DaliFactoryNew { get; set; }

            /// <summary>
            /// Its setter raises nothing, so ChangeWorkflowConfigFileLocation raises the
            /// notification itself after the dialog.
            /// </summary>
            public string WorkflowConfigurationFileLocation
            {
                get;
                set;
            }

            public bool CheckDeviceModel
            {
                get;
                set;
            }

            public bool CheckUniqueId
            {
                get;
                set;
            }

            public bool DisplayFeatures
            {
                get;
                set;
            }

            public bool UseLocalPreferences
            {
                get
                {
                    return _useLocalPreferences;
                }

                // Raises PropertyChanged on every set, even when the value is unchanged.
                set
                {
                    _useLocalPreferences = value;
                    this.InvokePropertyChanged("UseLocalPreferences");
                }
            }

            public bool UseWorkflowConfigFile
            {
                get
                {
                    return _useWorkflowConfigFile;
                }

                // Same pattern as UseLocalPreferences: every set notifies the view.
                set
                {
                    _useWorkflowConfigFile = value;
                    this.InvokePropertyChanged("UseWorkflowConfigFile");
                }
            }

            public DeviceConfigurationMode ConfigurationMode
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the dictionary for the ComboBox showing the different configuration modes
            /// </summary>
            public Dictionary<string, DeviceConfigurationMode> ConfigurationModes
            {
                get
                {
                    // A new dictionary is built on every read; the localized labels are keys and
                    // the enum values are the entries. If two labels were equal, the collection
                    // initializer's Add would throw ArgumentException.
                    return new Dictionary<string, DeviceConfigurationMode>()
                {
                    { WorkflowStrings.PreferencesViewModel_ConfigurationMode_Unlimited, DeviceConfigurationMode.Unlimited },
                    { WorkflowStrings.PreferencesViewModel_ConfigurationMode_BatchSize, DeviceConfigurationMode.Batch },
                    { WorkflowStrings.PreferencesViewModel_ConfigurationMode_SingleShot, DeviceConfigurationMode.SingleShot }
                };
                }
            }
            #region Public Methods

            /// <summary>
            /// Stores all settings changed in the preferences page in the WorkflowStorage object and the general workflow config file
            /// </summary>
            internal override void StorePreferences()
            {
                // Storage gets the six run-level values first, whatever the local preference
                // choice.
                this.Storage.CheckUniqueId = this.CheckUniqueId;
                this.Storage.DisplayFeatures = this.DisplayFeatures;
                this.Storage.ConfigurationMode = this.ConfigurationMode;
                this.Storage.WorkflowConfigurationFileLocation = this.WorkflowConfigurationFileLocation;
                this.Storage.UseLocalPreferences = this.UseLocalPreferences;
                this.Storage.UseWorkflowConfigFile = this.UseWorkflowConfigFile;

                // When local preferences are off, Storage.WorkflowConfiguration keeps its current
                // values and only the general settings below are updated.
                if (this.UseLocalPreferences)
                {
                    this.Storage.WorkflowConfiguration.CheckDeviceModel = this.CheckDeviceModel;
                    // The names differ between the two sides: DaliVerify becomes WriteAndVerify,
                    // DaliMultipleDevice becomes MultipleDeviceConfiguring, and DaliIdentifyAlways
                    // becomes IdentifyAlways.
                    this.Storage.WorkflowConfiguration.WriteAndVerify = this.DaliVerify;
                    this.Storage.WorkflowConfiguration.MultipleDeviceConfiguring = this.DaliMultipleDevice;
                    this.Storage.WorkflowConfiguration.IdentifyAlways = this.DaliIdentifyAlways;
                    this.Storage.WorkflowConfiguration.CheckDevicePresent = this.DaliCheckDevicePresent;
                    this.Storage.WorkflowConfiguration.CommissionAll = this.DaliCommissionAll;
                    this.Storage.WorkflowConfiguration.DaliFactoryNew = this.DaliFactoryNew;
                }

                // All values, including the device options, are written to the general settings
                // regardless of UseLocalPreferences.
                WorkflowSettingsManager.Settings.CheckUniqueId = this.CheckUniqueId;
                WorkflowSettingsManager.Settings.DisplayFeatures = this.DisplayFeatures;
                WorkflowSettingsManager.Settings.ConfigurationMode = this.ConfigurationMode;
                WorkflowSettingsManager.Settings.WorkflowConfigurationFileLocation = this.WorkflowConfigurationFileLocation;
                WorkflowSettingsManager.Settings.UseLocalPreferences = this.UseLocalPreferences;
                // The Settings member is named UseWorkflowConfig, not UseWorkflowConfigFile.
                WorkflowSettingsManager.Settings.UseWorkflowConfig = this.UseWorkflowConfigFile;
                WorkflowSettingsManager.Settings.CheckDeviceModel = this.CheckDeviceModel;
                WorkflowSettingsManager.Settings.DaliVerify = this.DaliVerify;
                WorkflowSettingsManager.Settings.DaliIdentifyAlways = this.DaliIdentifyAlways;
                WorkflowSettingsManager.Settings.DaliMultipleDevice = this.DaliMultipleDevice;
                WorkflowSettingsManager.Settings.DaliCheckDevicePresent = this.DaliCheckDevicePresent;
                WorkflowSettingsManager.Settings.DaliCommissionAll = this.DaliCommissionAll;
                WorkflowSettingsManager.Settings.DaliFactoryNew = this.DaliFactoryNew;
            }

            #endregion

            #region Private Methods

            private void ChangeWorkflowConfigFileLocation()
            {
                using (var openFileDialog = new OpenFileDialog())
                {
                    // The filter pairs the localized description with *.txt, so the dialog lists
                    // only .txt files.
                    openFileDialog.Filter = string.Format("{0}|*.txt", WorkflowStrings.PreferencesViewModel_WorkflowConfiguration);
                    // Cancelling the dialog leaves the current location unchanged.
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        this.WorkflowConfigurationFileLocation = openFileDialog.FileName;
                    }
                }
                // Raised even after a cancel, which only makes the view reread the unchanged
                // value.
                this.InvokePropertyChanged("WorkflowConfigurationFileLocation");
            }
            #endregion

        }
}
