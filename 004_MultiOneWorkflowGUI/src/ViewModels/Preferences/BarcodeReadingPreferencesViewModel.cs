using System.Windows.Forms;
using System.Windows.Input;
using Languages;
using MultiOneWorkflowGUI.Models;
using WorkflowActivities.Storage;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels.Preferences
{
    /// <summary>
    /// Helps to manage the Barcode Reading Preference Page
    /// </summary>
    internal class BarcodeReadingPreferencesViewModel : PreferencesTabItemGenericViewModel
    {
        private bool _barcodeReading;

        /// <summary>
        /// Constructor for the BarcodeReadingPreferencesViewModel class. Creates the BarcodeReadingPreferencesViewModel object.
        /// </summary>
        /// <param name="storage">Workflow Storage Object</param>
        public BarcodeReadingPreferencesViewModel(WorkflowStorage storage) :
            base(storage)
        {
            // Edits are kept locally and reach storage and settings only when StorePreferences
            // runs.
            _barcodeReading = Storage.FeatureFileSelectionMode == FeatureFileSelectionMode.BarcodeReading;
            this.BarcodeReadingFeaturesFilesLocation = this.Storage.BarcodeReadingFeaturesFilesLocation;
        }

        /// <summary>
        /// Gets a generic delegate command that is used to detect click events for Opening Barcode Reading Features Files Location Dialog.
        /// </summary>
        public ICommand OpenBarcodeReadingFeaturesFilesLocationDialogCommand
        {
            get
            {
                return new RelayCommand(parameter => this.ChangeBarcodeReadingFeaturesFilesLocation());
            }
        }

        public bool BarcodeReading
        {
            get
            {
                return _barcodeReading;
            }

            set
            {
                _barcodeReading = value;
                this.InvokePropertyChanged("BarcodeReading");
            }
        }

        public string BarcodeReadingFeaturesFilesLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Stores all settings changed in the preferences page in the WorkflowStorage object and the general workflow config file
        /// </summary>
        internal override void StorePreferences()
        {
            // Unchecking the box always means manual selection; no other mode can be chosen here.
            this.Storage.FeatureFileSelectionMode = _barcodeReading ? FeatureFileSelectionMode.BarcodeReading : FeatureFileSelectionMode.ManualSelection;
            this.Storage.BarcodeReadingFeaturesFilesLocation = this.BarcodeReadingFeaturesFilesLocation;

            // Storage and the persisted settings get the same values so the running session and
            // the next start agree.
            WorkflowSettingsManager.Settings.FeatureFileSelectionMode = _barcodeReading ? FeatureFileSelectionMode.BarcodeReading : FeatureFileSelectionMode.ManualSelection;
            WorkflowSettingsManager.Settings.BarcodeReadingFeaturesFilesLocation = this.BarcodeReadingFeaturesFilesLocation;
        }

        private void ChangeBarcodeReadingFeaturesFilesLocation()
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                // The dialog opens at the current folder, and creating new folders is not offered.
                folderBrowserDialog.SelectedPath = this.BarcodeReadingFeaturesFilesLocation;
                folderBrowserDialog.ShowNewFolderButton = false;
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    this.BarcodeReadingFeaturesFilesLocation = folderBrowserDialog.SelectedPath;
                }
            }

            // Raised even on cancel; the auto-property has no notification of its own.
            this.InvokePropertyChanged("BarcodeReadingFeaturesFilesLocation");
        }
    }
}
