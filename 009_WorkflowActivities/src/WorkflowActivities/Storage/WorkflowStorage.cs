using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using DevLayer.Activity;
using FeatureGenerics.ViewModel;
using FeaturesHandler;
using NetworkLayout;
using Scheduler.Activity;
using WorkflowDataHandler;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// What the activities of a workflow share with each other and with the program that runs
    /// them: the run's settings, what the activities found and did, and the step shown to the
    /// person with the answer they gave.
    /// </summary>
    public class WorkflowStorage
    {
        private const int POLL_INTERVAL = 200;

        private readonly ManualResetEvent _userActionGiven = new ManualResetEvent(false);
        private UserAction _userAction;
        private Step _currentStep;
        private string _guiMessage = string.Empty;
        private ICommunicationManager _communicationManager;

        /// <summary>
        /// Raised when the step or its message changes.
        /// </summary>
        public event EventHandler StorageChangedEvent;

        /// <summary>
        /// Raised when the communication manager is set.
        /// </summary>
        public event EventHandler CommunicationManagerChangedEvent;

        #region Settings of the run

        public CommType CommunicationType { get; set; }

        public ICommunicationManager CommunicationManager
        {
            get => _communicationManager;
            set
            {
                _communicationManager = value;
                CommunicationManagerChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The interface and port chosen in the connection settings.
        /// </summary>
        public string SelectedInterface { get; set; } = string.Empty;

        public string SelectedPort { get; set; } = string.Empty;

        /// <summary>
        /// Set when the settings could not be loaded, so that they are not saved over until the
        /// preferences are.
        /// </summary>
        public bool UserPreferencesLoadFailure { get; set; }

        public FeatureFileSelectionMode FeatureFileSelectionMode { get; set; }

        /// <summary>
        /// The folder the feature files named by scanned barcodes are taken from.
        /// </summary>
        public string BarcodeReadingFeaturesFilesLocation { get; set; } = string.Empty;

        public string SupportedDevicesFileLocation { get; set; } = string.Empty;

        /// <summary>
        /// Whether the pages show the features written to the device.
        /// </summary>
        public bool DisplayFeatures { get; set; }

        /// <summary>
        /// Whether the workflow configuration comes from the preferences rather than a file.
        /// </summary>
        public bool UseLocalPreferences { get; set; }

        public bool IdentifyOnly { get; set; }

        /// <summary>
        /// The feature configuration file.
        /// </summary>
        public string FileLocation { get; set; } = string.Empty;

        public string SchedulerFileLocation { get; set; } = string.Empty;

        public string SingleShotSchedulerFileLocation { get; set; } = string.Empty;

        public bool UseWorkflowConfigFile { get; set; }

        public string WorkflowConfigurationFileLocation { get; set; } = string.Empty;

        public WorkflowConfiguration WorkflowConfiguration { get; set; } = new WorkflowConfiguration();

        public bool DataLoggingEnabled { get; set; }

        public string DataLoggingFileLocation { get; set; } = string.Empty;

        public DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency { get; set; }

        public bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        /// <summary>
        /// The name of the data log of the current batch, when a file is made per batch.
        /// </summary>
        public string DataLoggingBatchFileName { get; set; } = string.Empty;

        /// <summary>
        /// The folder the label data of each device is exported to; empty: not exported.
        /// </summary>
        public string LabelDataFileLocation { get; set; } = string.Empty;

        public DeviceConfigurationMode ConfigurationMode { get; set; }

        /// <summary>
        /// The number of devices of a batch; 0: no limit.
        /// </summary>
        public uint BatchSize { get; set; } = 1;

        /// <summary>
        /// Whether a device whose unique id was configured before in this session is refused.
        /// </summary>
        public bool CheckUniqueId { get; set; }

        /// <summary>
        /// Whether the person enters two values of specific data for each device, for its label
        /// and data log.
        /// </summary>
        public bool DataLoggingSpecificData { get; set; }

        public string SpecificLabelDataValue1 { get; set; } = string.Empty;

        public string SpecificLabelDataValue2 { get; set; } = string.Empty;

        public bool LabelDataPrinterEnable { get; set; }

        public string LabelDataPrinter { get; set; } = string.Empty;

        public LabelLayout LabelLayout { get; set; } = new LabelLayout();

        public ApplicationProfile Profile { get; set; }

        public DeviceConfigurationType ConfigurationType { get; set; }

        public string SelectedLanguage { get; set; } = string.Empty;

        /// <summary>
        /// Reads the workflow configuration file when the run uses one, then checks the
        /// configuration for the protocol; the verdict is in its IsValid and ErrorMessage. A file
        /// that cannot be parsed throws.
        /// </summary>
        public void LoadWorkflowConfiguration()
        {
            if (UseWorkflowConfigFile)
            {
                var parser = new WorkflowFileParser();
                parser.ParseWorkflowFile(WorkflowConfigurationFileLocation, CommunicationType);
                WorkflowConfiguration = new WorkflowConfiguration
                {
                    WriteAndVerify = parser.WriteAndVerify,
                    IdentifyAlways = parser.IdentifyAlways,
                    MultipleDeviceConfiguring = parser.MultipleDeviceConfiguring,
                    CommissionAll = parser.CommissionAll,
                    CheckDeviceModel = parser.CheckDeviceModel,
                    DaliFactoryNew = parser.DaliFactoryNew,
                    EcoFactoryLinkOutputLocation = parser.EcoFactoryLinkOutputLocation,
                    EcoFactoryLinkEnabled = parser.EcoFactoryLinkEnabled,
                    CheckDevicePresent = parser.CheckDevicePresent,
                    AllMandatoryFieldsProvided = parser.AllMandatoryFieldsProvided
                };
            }

            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(CommunicationType).ValidateWorkflowFileForProtocol(WorkflowConfiguration);
        }

        #endregion

        #region What the activities found and did

        public FeatureConfigFile FeatureConfigFileData { get; set; }

        public bool DeviceInfoInFile => FeatureConfigFileData != null && !string.IsNullOrEmpty(FeatureConfigFileData.DeviceInfo.DeviceName);

        public List<ConfiguredFeature> Features { get; set; } = new List<ConfiguredFeature>();

        public List<IFeatureInfo> FeaturesWrittenToDevice { get; set; } = new List<IFeatureInfo>();

        public NetworkNode DeviceNode { get; set; }

        public DeviceIdentity ReadDevice { get; set; }

        public IDeviceProperties DeviceProperties { get; set; }

        /// <summary>
        /// Set when the run gave the device its short address.
        /// </summary>
        public bool ShortAddressAssigned { get; set; }

        /// <summary>
        /// The unique ids of the devices configured, the last one last.
        /// </summary>
        public List<string> ConfiguredDeviceIdentifiers { get; set; } = new List<string>();

        public uint BatchProgress { get; set; }

        /// <summary>
        /// Set until the first device of a batch is done, and again when the person cancels.
        /// </summary>
        public bool FirstTimeOrBatchCanceled { get; set; } = true;

        /// <summary>
        /// Set by the person when the device is connected.
        /// </summary>
        public bool DeviceConnected { get; set; }

        public Bitmap LabelImage { get; set; }

        public List<string> ScheduleLines { get; set; } = new List<string>();

        public List<ScheduleCommand> Schedule { get; set; } = new List<ScheduleCommand>();

        public DateTime ConfigurationDateTime { get; set; }

        public ConfigurationResult ConfigurationResult { get; set; }

        public List<SerializedFeatureItemData> LabelData { get; set; } = new List<SerializedFeatureItemData>();

        public ExitCode LastExitCode { get; set; }

        /// <summary>
        /// The message of the error the run's exit code was set for.
        /// </summary>
        public string LastErrorMessage { get; set; } = string.Empty;

        public string PrintableLastExitCode => string.Format("{0} ({1})", (int)LastExitCode, LastExitCode);

        #endregion

        #region The step shown to the person and their answer

        public Step CurrentStep => _currentStep;

        public string GuiMessage => _guiMessage;

        /// <summary>
        /// The step by name, with its message.
        /// </summary>
        public Tuple<string, string> StepAndGuiMessage
        {
            set
            {
                _guiMessage = value.Item2 ?? string.Empty;
                SetCurrentStep(value.Item1);
            }
        }

        /// <summary>
        /// Sets the step by its name; a name that is no step leaves the step as it is.
        /// </summary>
        public void SetCurrentStep(string stepName)
        {
            if (Enum.TryParse(stepName, out Step step))
            {
                _currentStep = step;
            }

            StorageChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        public UserAction UserAction
        {
            get => _userAction;
            set
            {
                _userAction = value;
                _userActionGiven.Set();
            }
        }

        /// <summary>
        /// Shows the step with its message and waits for the person's answer; a terminated wait
        /// answers Cancel. When done is given, it is asked every poll interval and answers
        /// Continue once it holds.
        /// </summary>
        public UserAction AskUser(Step step, string message, WaitHandle terminated, Func<bool> done = null)
        {
            _userActionGiven.Reset();
            StepAndGuiMessage = Tuple.Create(step.ToString(), message);
            int answer;
            while ((answer = WaitHandle.WaitAny(new[] { _userActionGiven, terminated }, done == null ? Timeout.Infinite : POLL_INTERVAL)) == WaitHandle.WaitTimeout)
            {
                if (done())
                {
                    return UserAction.Continue;
                }
            }

            return answer == 0 ? _userAction : UserAction.Cancel;
        }

        #endregion
    }
}
