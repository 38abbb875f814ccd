/*
 * Backs the data logging preferences page. The constructor copies five logging values from
 * WorkflowStorage into the page: the enabled flag, the folder, the file generation frequency, the
 * read-device-properties flag and the custom-fields flag. The three flags notify the view from
 * their setters. The folder is changed through a folder dialog that raises its own notification.
 * StorePreferences writes the five values to Storage and to WorkflowSettingsManager.Settings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;
using Languages;
using Languages.Resources;
using MultiOneWorkflowGUI.Models;
using WorkflowActivities.Storage;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels.Preferences
{
    /// <summary>
    /// Handles the behavior of the Data Logging Preferences Page
    /// </summary>
    internal class DataLoggingPreferencesViewModel : PreferencesTabItemGenericViewModel
    {
        /// <summary>
        /// Backing fields for the three check boxes whose setters raise PropertyChanged.
        /// </summary>
        private bool _dataLoggingEnabled;
        private bool _readDevicePropertiesEnabled;
        private bool _useCustomFieldsEnabled;

        /// <summary>
        /// Constructor for the DataLoggingPreferencesViewModel class. Creates the DataLoggingPreferencesViewModel object.
        /// </summary>
        /// <param name="storage">Workflow Storage Object</param>
        public DataLoggingPreferencesViewModel(WorkflowStorage storage) :
            base(storage)
        {
            // The flags are assigned to the fields directly, so no PropertyChanged is raised
            // during construction.
            _dataLoggingEnabled = this.Storage.DataLoggingEnabled;
            DataLoggingFileLocation = this.Storage.DataLoggingFileLocation;
            DataLoggingFileGenerationFrequency = this.Storage.DataLoggingFileGenerationFrequency;
            _readDevicePropertiesEnabled = this.Storage.DataLoggingReadDevicePropertiesEnabled;
            // Storage calls this value DataLoggingSpecificData; the page presents it as
            // UseCustomFieldsEnabled.
            _useCustomFieldsEnabled = this.Storage.DataLoggingSpecificData;
        }

        /// <summary>
        /// Gets a generic delegate command that is used to detect click events for Opening Data Logging Location Dialog.
        /// </summary>
        public ICommand OpenDataLoggingLocationDialogCommand
        {
            get
            {
                // A new RelayCommand is created on each read; all of them run
                // ChangeDataLoggingLocation.
                return new RelayCommand(parameter => this.ChangeDataLoggingLocation());
            }
        }

        /// <summary>
        /// Every set notifies the view, even when the value is the same.
        /// </summary>
        public bool DataLoggingEnabled
        {
            get
            {
                return _dataLoggingEnabled;
            }
            set
            {
                _dataLoggingEnabled = value;
                this.InvokePropertyChanged("DataLoggingEnabled");
            }
        }

        public bool ReadDevicePropertiesEnabled
        {
            get
            {
                return _readDevicePropertiesEnabled;
            }
            set
            {
                _readDevicePropertiesEnabled = value;
                this.InvokePropertyChanged("ReadDevicePropertiesEnabled");
            }
        }

        public bool UseCustomFieldsEnabled
        {
            get
            {
                return _useCustomFieldsEnabled;
            }
            set
            {
                _useCustomFieldsEnabled = value;
                this.InvokePropertyChanged("UseCustomFieldsEnabled");
            }
        }

        /// <summary>
        /// No notification from this setter; ChangeDataLoggingLocation raises it after the dialog.
        /// </summary>
        public string DataLoggingFileLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Bound to the combo box whose items come from DataLoggingFileGenerationFrequencies.
        /// </summary>
        public DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the dictionary for the ComboBox showing the different file generation frequencies
        /// </summary>
        public Dictionary<string, DataLoggingFileGenerationFrequency> DataLoggingFileGenerationFrequencies
        {
            get
            {
                // Rebuilt on each read with localized labels as keys; duplicate labels would make
                // the initializer's Add throw ArgumentException.
                return new Dictionary<string, DataLoggingFileGenerationFrequency>()
                {
                    { WorkflowStrings.PreferencesViewModel_FileGenerationFrequency_PerDevice, DataLoggingFileGenerationFrequency.PerDevice },
                    { WorkflowStrings.PreferencesViewModel_FileGenerationFrequency_PerBatch, DataLoggingFileGenerationFrequency.PerBatch },
                    { WorkflowStrings.PreferencesViewModel_FileGenerationFrequency_PerDay, DataLoggingFileGenerationFrequency.PerDay },
                    { WorkflowStrings.PreferencesViewModel_FileGenerationFrequency_PerWeek, DataLoggingFileGenerationFrequency.PerWeek },
                    { WorkflowStrings.PreferencesViewModel_FileGenerationFrequency_PerMonth, DataLoggingFileGenerationFrequency.PerMonth }
                };
            }
        }

        /// <summary>
        /// Stores all settings changed in the preferences page in the WorkflowStorage object and the general workflow config file
        /// </summary>
        internal override void StorePreferences()
        {
            // Reads the backing fields directly; they match the properties because the setters
            // only assign and notify.
            this.Storage.DataLoggingEnabled = this._dataLoggingEnabled;
            this.Storage.DataLoggingFileLocation = this.DataLoggingFileLocation;
            this.Storage.DataLoggingFileGenerationFrequency = this.DataLoggingFileGenerationFrequency;
            this.Storage.DataLoggingReadDevicePropertiesEnabled = this._readDevicePropertiesEnabled;
            // Storage keeps the flag as DataLoggingSpecificData, while Settings below uses
            // DataLoggingUseCustomData for the same value.
            this.Storage.DataLoggingSpecificData = _useCustomFieldsEnabled;
            // The same five values are mirrored into the general settings, so the choice is kept
            // beyond this Storage object.
            WorkflowSettingsManager.Settings.DataLoggingEnabled = this._dataLoggingEnabled;
            WorkflowSettingsManager.Settings.DataLoggingFileLocation = this.DataLoggingFileLocation;
            WorkflowSettingsManager.Settings.DataLoggingFileGenerationFrequency = this.DataLoggingFileGenerationFrequency;
            WorkflowSettingsManager.Settings.DataLoggingReadDevicePropertiesEnabled = this._readDevicePropertiesEnabled;
            WorkflowSettingsManager.Settings.DataLoggingUseCustomData = this._useCustomFieldsEnabled;
        }

        private void ChangeDataLoggingLocation()
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                // The dialog opens at the current folder.
                folderBrowserDialog.SelectedPath = this.DataLoggingFileLocation;
                // Only existing folders can be chosen, because the new-folder button is hidden.
                folderBrowserDialog.ShowNewFolderButton = false;
                // On cancel the previous folder stays.
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    this.DataLoggingFileLocation = folderBrowserDialog.SelectedPath;
                }
            }

            // Raised whether or not a new folder was picked, because the auto-property setter does
            // not notify.
            this.InvokePropertyChanged("DataLoggingFileLocation");
        }
    }
}
