using System.Windows.Forms;
using System.Windows.Input;
using CommLayerInterface;
using Languages;
using Languages.Resources;
using MultiOneWorkflowGUI.Models;
using WorkflowActivities.Storage;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels.Preferences
{
    /// <summary>
    /// Helps to manage the File Locations Preference Page
    /// </summary>
    internal class FileLocationsPreferencesViewModel : PreferencesTabItemGenericViewModel
    {
        /// <summary>
        /// Constructor for the FileLocationsPreferencesViewModel class. Creates the FileLocationsPreferencesViewModel object.
        /// </summary>
        /// <param name="storage">Workflow Storage Object</param>
        public FileLocationsPreferencesViewModel(WorkflowStorage storage)
            : base(storage)
        {
            this.SupportedDevicesFileLocation = this.Storage.SupportedDevicesFileLocation;
            // Scheduler files apply only to DALI, whose workflows run schedules; this flag is fixed when the
            // page is built.
            this.SchedulerFileCanBeLoaded = Storage.CommunicationType == CommType.CommTypeDali;
            this.SchedulerFileLocation = Storage.SchedulerFileLocation;
        }

        /// <summary>
        /// Gets a generic delegate command that is used to detect click events for Opening File Dialog Command.
        /// </summary>
        public ICommand OpenSupportedDevicesFileDialogCommand
        {
            get
            {
                return new RelayCommand(parameter => this.ChangeSupportedDevicesFileLocation());
            }
        }

        /// <summary>
        /// Gets a generic delegate command that is used to detect click events for Opening File Dialog Command.
        /// </summary>
        public ICommand OpenSchedulerFileDialogCommand
        {
            get
            {
                return new RelayCommand(parameter => this.ChangeSchedulerFileLocation());
            }
        }

        public string SupportedDevicesFileLocation
        {
            get;
            set;
        }

        public string SchedulerFileLocation
        {
            get;
            set;
        }

        public bool SchedulerFileCanBeLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Stores all settings changed in the preferences page in the WorkflowStorage object and the general workflow config file
        /// </summary>
        internal override void StorePreferences()
        {
            this.Storage.SupportedDevicesFileLocation = this.SupportedDevicesFileLocation;
            this.Storage.SchedulerFileLocation = this.SchedulerFileLocation;
            WorkflowSettingsManager.Settings.SupportedDevicesFileLocation = this.SupportedDevicesFileLocation;
            WorkflowSettingsManager.Settings.SchedulerFileLocation = this.SchedulerFileLocation;
        }

        #region Private Methods

        private void ChangeSupportedDevicesFileLocation()
        {
            using (var openFileDialog = new OpenFileDialog())
            {
                // Supported-devices lists are picked only as .xml files.
                openFileDialog.Filter = string.Format("{0}|*.xml", WorkflowStrings.PreferencesViewModel_SupportedDevices);
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this.SupportedDevicesFileLocation = openFileDialog.FileName;
                }
            }

            this.InvokePropertyChanged("SupportedDevicesFileLocation");
        }

        private void ChangeSchedulerFileLocation()
        {
            using (var openFileDialog = new OpenFileDialog())
            {
                // Scheduler picks are limited to .mos, the extension that selects scheduler
                // configuration.
                openFileDialog.Filter = WorkflowStrings.PreferencesViewModel_MultiOneSchedulerFile + "|*.mos";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this.SchedulerFileLocation = openFileDialog.FileName;
                }
            }

            // Raised after the dialog closes whether or not a file was chosen.
            this.InvokePropertyChanged("SchedulerFileLocation");
        }
        #endregion
    }
}
