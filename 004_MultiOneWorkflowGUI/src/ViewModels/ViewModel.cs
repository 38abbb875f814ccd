using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Threading;
using ActivitiesInterface;
using CommLayerInterface;
using FeatureGenerics.DataHandler;
using FeaturesHandler.Activity;
using Languages;
using MultiOneWorkflowGUI.Services;
using Utility;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// Used for implementing MVVM Pattern. Every ViewModel should extend this class.
    /// It handles the barcode scanned event and selects the feature file or scheduler file that belongs to the scanned barcode.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The EventHandler for BarCodeScanned event that is raised from the BarCodeScanning service
        /// </summary>
        protected EventHandler<BarcodeScannedEventArgs> BarCodeScanned;

        protected ViewModel()
        {
            // Captured on the constructing thread, so a view model built on the UI thread keeps
            // that thread's dispatcher for later UI updates.
            CreatorDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Storage may stay null when the parameterless constructor is used; the barcode handler
        /// and failure reporting both dereference it.
        /// </summary>
        protected ViewModel(WorkflowStorage storage)
            : this()
        {
            Storage = storage;
        }

        /// <summary>
        /// An event that helps in handling of changes in any property of a viewmodel.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A Dispatcher object to allow access on the thread where this viewmodel is created. This
        /// attribute will be used to update the UI.
        /// </summary>
        internal Dispatcher CreatorDispatcher { get; private set; }

        /// <summary>
        /// The workflow storage the view model reads and writes, shared with the activities.
        /// </summary>
        protected WorkflowStorage Storage { get; set; }

        /// <summary>
        /// This method is called when a property of the viewmodel is changed.
        /// </summary>
        protected void InvokePropertyChanged(string propertyName)
        {
            // No handler is attached until a view binds, so the event can be null here.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This method is called when the barcode has been scanned and so, it is to store the file path corresponding
        /// to the information obtained from the barcode scanner. This information is to be relayed so that the suitable
        /// feature file may be utilized while preparing for monitoring or configuring the device, depending on the
        /// nature of the activity being displayed currently.
        /// </summary>
        protected void BarcodeScanningServiceOnBarcodeScanned(object sender, BarcodeScannedEventArgs barcodeScannedEventArgs)
        {
            // Check if in Barcode Reading mode and proceed accordingly.
            if (Storage.FeatureFileSelectionMode == FeatureFileSelectionMode.BarcodeReading)
            {
                // The scanned text is used as a file name inside the configured folder; a rooted
                // scan result makes Path.Combine return it unchanged.
                var filePath = Path.Combine(Storage.BarcodeReadingFeaturesFilesLocation, barcodeScannedEventArgs.Result);
                if (Path.HasExtension(filePath))
                {
                    // Only single-shot mode on a non-DALI bus can use a scheduler file; every
                    // other combination takes the scanned name as a feature file whatever its
                    // extension.
                    if (Storage.ConfigurationMode != DeviceConfigurationMode.SingleShot || Storage.CommunicationType == CommType.CommTypeDali)
                    {
                        Storage.FileLocation = filePath;
	                    Storage.ConfigurationType = DeviceConfigurationType.FeatureFile;
                    }
                    else
                    {
                        // An explicit extension decides the type: ".mos" selects a scheduler,
                        // ".xml" a feature file, and anything else leaves the type as None.
                        this.SetConfigurationTypeAndFilePath(filePath);
                    }
                }
                else
                {
                    // Without an extension the name is tried as ".xml" first, e.g. scan "ABC"
                    // gives "<folder>\ABC.xml".
                    filePath = Path.Combine(Storage.BarcodeReadingFeaturesFilesLocation, barcodeScannedEventArgs.Result + ".xml");

                    if (Storage.ConfigurationMode != DeviceConfigurationMode.SingleShot || Storage.CommunicationType == CommType.CommTypeDali)
                    {
                        Storage.FileLocation = filePath;
                        Storage.ConfigurationType = DeviceConfigurationType.FeatureFile;
                    }
                    else
                    {
                        // In single-shot non-DALI mode both "ABC.xml" and "ABC.mos" are
                        // candidates, and exactly one of them must exist.
                        var filePathWithMosExtension = Path.Combine(Storage.BarcodeReadingFeaturesFilesLocation, barcodeScannedEventArgs.Result + ".mos");

                        bool isXmlFileExist = File.Exists(filePath);
                        bool isMosFileExist = File.Exists(filePathWithMosExtension);

                        // Both files existing is ambiguous, so the scan is rejected and the flow
                        // returns to manual file selection.
                        if (isXmlFileExist && isMosFileExist)
                        {
                            InvokeFailure(
                                Languages.Resources.ComponentStrings.BarcodeScanning_FilesWithDifferentExtensionAreFound.PrefixWithErrorNumber(),
                                ExitCode.FeatureFileDoesnotExist);
                            Storage.SetCurrentStep(Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.OpenFileSelection));
                            // Returning early skips both the Continue action and the unsubscribe,
                            // so the handler stays attached for the next scan.
                            return;
                        }
                        else if (isXmlFileExist)
                        {
                            SetConfigurationTypeAndFilePath(filePath);
                        }
                        else if (isMosFileExist)
                        {
                            SetConfigurationTypeAndFilePath(filePathWithMosExtension);
                        }
                        else
                        {
                            InvokeFailure(Languages.Resources.ComponentStrings.BarcodeScanning_ScannedFileDoesNotExist.PrefixWithErrorNumber(), ExitCode.FeatureFileDoesnotExist);
                            // A missing file reports failure without setting a user action and
                            // keeps the handler subscribed.
                            return;
                        }
                    }
                }

                Storage.UserAction = UserAction.Continue;
            }
            else
            {
                // A scan that arrives when barcode reading is turned off cancels the waiting step.
                Storage.UserAction = UserAction.Cancel;
            }
            // Unsubscribing after success or cancel means one scan is handled only once per
            // subscription.
            BarCodeScanned -= BarcodeScanningServiceOnBarcodeScanned;
        }

        /// <summary>
        /// The extension comparison is case-sensitive, so ".MOS" or ".XML" falls through to None
        /// and leaves both paths untouched.
        /// </summary>
        protected void SetConfigurationTypeAndFilePath(string filePath)
        {
            if (Path.GetExtension(filePath) == ".mos")
            {
                Storage.ConfigurationType = DeviceConfigurationType.SingleShotScheduler;
                Storage.SingleShotSchedulerFileLocation = filePath;
                // Clearing the other path keeps exactly one source active for the chosen
                // configuration type.
                Storage.FileLocation = string.Empty;
            }
            else if (Path.GetExtension(filePath) == ".xml")
            {
                Storage.ConfigurationType = DeviceConfigurationType.FeatureFile;
                Storage.FileLocation = filePath;
                Storage.SingleShotSchedulerFileLocation = string.Empty;
            }
            else
            {
                Storage.ConfigurationType = DeviceConfigurationType.None;
            }
        }

        /// <summary>
        /// Every failure sends the flow back to the open-file selection step, with the message
        /// shown there.
        /// </summary>
        protected void InvokeFailure(string logMessage, ExitCode exitCode)
        {
            Storage.LastExitCode = exitCode;
            Storage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.OpenFileSelection), logMessage);
        }
    }
}
