/*
 * Supplies one wizard page view together with the flags and texts around it. The constructor asks
 * the factory for the view that matches Storage's current step and GUI message, then fixes the
 * visibility flags once. The text properties read Storage live each time they are bound. The
 * cancel and finish-batch commands both clear the batch values in Storage and then set UserAction,
 * and they run that work through Utility.Threading.ThreadedExecution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ActivitiesInterface;
using FeatureGenerics.DataHandler;
using FeaturesHandler;
using FeaturesHandler.Activity;
using Languages;
using Languages.Resources;
using MultiOneWorkflowGUI.Services;
using MultiOneWorkflowGUI.Services.Views;
using Utility;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using WpfUtility.Commands;
using String = System.String;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// Used for implementing MVVM Pattern. Wizard Page View Model should extend this class.
    /// This View Model corresponds to all Wizard Pages regardless of their type
    /// </summary>
    internal class WizardPageViewModel : ViewModel
    {
        #region Initialization
        internal WizardPageViewModel(WorkflowStorage storage, WizardPageViewFactory wizardPageViewFactory) :
            base(storage)
        {
            // The view is chosen from the current step and the GUI message, and it supplies most
            // of the visibility flags that follow.
            var wizardPageBaseView = wizardPageViewFactory.GetView(base.Storage.CurrentStep, base.Storage.GuiMessage);
            this.CurrentActivityUserControl = wizardPageBaseView.UserControl;

            this.CancelBatchVisible = wizardPageBaseView.CancelBatchVisible;
            this.FileLocationVisible = wizardPageBaseView.FileLocationVisible;
            this.SchedulerFileLocationVisible = wizardPageBaseView.SchedulerFileLocationVisible;
            this.FinishBatchVisible = wizardPageBaseView.FinishBatchVisible;
            this.ProgressBarVisible = wizardPageBaseView.ProgressBarVisible;
            // True only in Batch configuration mode.
            this.BatchConfiguring = storage.ConfigurationMode == DeviceConfigurationMode.Batch;
            // Device info shows only when Storage enables it, a feature file is in use, and the
            // step is not calibration, barcode parsing failure or product component search.
            this.DeviceInfoInFile = storage.DeviceInfoInFile &&
                                   this.Storage.CurrentStep != Step.CalibrateOrChangeDrillCycle &&
                                   this.Storage.CurrentStep != Step.FilenameWithBarcodeParsingFailed &&
                                   this.Storage.ConfigurationType == DeviceConfigurationType.FeatureFile && 
								   this.Storage.CurrentStep != Step.FindProductComponent;
            // Adds the display option and the view's own flag, and excludes single-shot scheduler
            // runs and the same three steps as DeviceInfoInFile.
            this.FeaturesWrittenVisible = storage.DisplayFeatures && wizardPageBaseView.FeaturesWrittenVisible &&
                                          this.Storage.ConfigurationType != DeviceConfigurationType.SingleShotScheduler &&
                                          this.Storage.CurrentStep != Step.CalibrateOrChangeDrillCycle &&
                                          this.Storage.CurrentStep != Step.FilenameWithBarcodeParsingFailed &&
						                  this.Storage.CurrentStep != Step.FindProductComponent;
        }
        #endregion

        #region Properties

        public UserControl CurrentActivityUserControl { get; private set; }

        /// <summary>
        /// Gets whether to display the Cancel All Button or not.
        /// </summary>
        public bool CancelBatchVisible { get; private set; }

        public bool FinishBatchVisible { get; private set; }

        public bool FileLocationVisible { get; private set; }

        public bool SchedulerFileLocationVisible { get; private set; }

        public bool ProgressBarVisible { get; private set; }

        /// <summary>
        /// Gets if we are in configuring and batch mode or not
        /// </summary>
        public bool BatchConfiguring { get; private set; }

        /// <summary>
        /// Gets informational feature for information from feature file
        /// </summary>
        public bool DeviceInfoInFile { get; private set; }

        public bool FeaturesWrittenVisible { get; private set; }

        /// <summary>
        /// Gets the list of features written/verified, separated by commas
        /// </summary>
        public string FeaturesWritten
        {
            get
            {
                // Returns an empty string when no feature data is loaded. Otherwise each feature
                // id is mapped to its short name and the names are joined with ", ", so two
                // features give "first, second".
                return Storage.FeatureConfigFileData == null ? String.Empty : string.Join(", ", Storage.FeatureConfigFileData.Features.Select(x => FeatureSet.GetShortNameByFeatureId(x.FeatureId)).ToArray());
            }
        }

        /// <summary>
        /// Gets the device name from the feature file
        /// </summary>
        public string DeviceInfoDisplayableName
        {
            get
            {
                // Only FeatureConfigFileData is checked for null; its DeviceInfo is read without a
                // check.
                return Storage.FeatureConfigFileData == null ? String.Empty : Storage.FeatureConfigFileData.DeviceInfo.DeviceName;
            }
        }

        /// <summary>
        /// Gets the device version from the feature file
        /// </summary>
        public string DeviceInfoVersion
        {
            get
            {
                return Storage.FeatureConfigFileData == null ? String.Empty : Storage.FeatureConfigFileData.DeviceInfo.DeviceVersion;
            }
        }

        /// <summary>
        /// Gets the 12NC from the feature file
        /// </summary>
        public string DeviceInfo12NC
        {
            get
            {
                // Falls back to the localized "not included" text when the number is null or
                // empty.
                if (Storage.FeatureConfigFileData != null && !string.IsNullOrEmpty(Storage.FeatureConfigFileData.DeviceInfo.DeviceTwelveNc))
                {
                    return Storage.FeatureConfigFileData.DeviceInfo.DeviceTwelveNc;
                }
                return WorkflowStrings.WizardPage_NotIncludedInFeatureFile;
            }
        }

        /// <summary>
        /// Read from Storage on each access; this class raises no change notification for these
        /// values.
        /// </summary>
        public uint BatchProgress => Storage.BatchProgress;

        public uint BatchSize => Storage.BatchSize;

        public string ProgressCounter
        {
            get
            {
                // With progress 3 and size 10 this gives "3/10"; it is empty when the progress bar
                // is hidden.
                return ProgressBarVisible ? String.Format("{0}/{1}", Storage.BatchProgress, Storage.BatchSize) : String.Empty;
            }
        }

        public string FileLocation
        {
            get
            {
                var fileLocation = Storage.FileLocation;

                // For a single-shot scheduler the scheduler file path replaces the feature file
                // path.
                if (Storage.ConfigurationType == DeviceConfigurationType.SingleShotScheduler)
                {
                    fileLocation = Storage.SingleShotSchedulerFileLocation;
                }

                return fileLocation;
            }
        }

        public string SchedulerFileLocation
        {
            get
            {
                return Storage.SchedulerFileLocation;
            }
        }

        #endregion

        #region ICommands
        /// <summary>
        /// Gets a generic delegate command that is used to detect click events.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(parameter => this.Cancel());
            }
        }

        public ICommand FinishBatchCommand
        {
            get
            {
                return new RelayCommand(parameter => this.FinishBatch());
            }
        }
        #endregion

        #region Private Methods

        private void Cancel()
        {
            // Reset and cancel are passed together as one delegate labelled "CancelThread", and
            // the reset runs first inside it.
            Utility.Threading.ThreadedExecution(() =>
                {
                    this.ResetUserDefinedStorageItems();
                    this.Storage.UserAction = ActivitiesInterface.UserAction.Cancel;
                    // Only cancel sets this flag; FinishBatch leaves it as it is.
                    this.Storage.FirstTimeOrBatchCanceled = true;
                }, "CancelThread");
        }

        private void FinishBatch()
        {
            // Same reset as Cancel, but it continues instead of cancelling.
            Utility.Threading.ThreadedExecution(() =>
                {
                    this.ResetUserDefinedStorageItems();
                    this.Storage.UserAction = ActivitiesInterface.UserAction.Continue;
                }, "ContinueThread");
        }

        private void ResetUserDefinedStorageItems()
        {
            // The size goes back to 1, not 0, so a visible counter would read "0/1".
            this.Storage.BatchProgress = 0;
            this.Storage.BatchSize = 1;
            this.Storage.SpecificLabelDataValue1 = string.Empty;
            this.Storage.SpecificLabelDataValue2 = string.Empty;
            this.Storage.DataLoggingBatchFileName = string.Empty;
            // A new empty list replaces the written features rather than clearing the old one.
            this.Storage.FeaturesWrittenToDevice = new List<IFeatureInfo>();
        }
        #endregion
    }
}
