using System.IO;
using System.Linq;
using ActivitiesInterface;
using FeatureGenerics.DataHandler;
using QuarkStringsLightNg;
using WorkflowActivities;
using WorkflowActivities.Storage;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of opening a feature file.
    /// </summary>
    public enum OpenFileActivityStep
    {
        OpenFileSelection
    }

    /// <summary>
    /// Loads the feature configuration file; with user input it first lets the person pick it,
    /// again each time they retry after a failed scan. A scheduler file picked in its place is
    /// loaded and run by the schedule steps, with no features.
    /// </summary>
    public class OpenFileActivity : WorkflowActivity
    {
        public OpenFileActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.FeatureFileInvalid;

        protected override IMessagePurpose Execute()
        {
            if (WaitForUserInput)
            {
                UserAction action;
                while ((action = AskUser(Step.Welcome, string.Empty)) == UserAction.Retry)
                {
                }

                if (action != UserAction.Continue)
                {
                    return PurposeOf(action);
                }

                Storage.LastExitCode = ExitCode.Success;
            }

            if (Storage.ConfigurationType == DeviceConfigurationType.SingleShotScheduler)
            {
                Storage.FeatureConfigFileData = new FeatureConfigFile();
                Log("Scheduler file '{0}' chosen.", Storage.SingleShotSchedulerFileLocation);
                return new SuccessPurpose();
            }

            if (!File.Exists(Storage.FileLocation))
            {
                return Fail(ExitCode.FeatureFileDoesnotExist, "The feature configuration file '{0}' does not exist.", Storage.FileLocation);
            }

            var file = FeatureConfigFile.Load(Storage.FileLocation);
            Storage.FeatureConfigFileData = file;
            Log("Feature configuration file '{0}' opened: {1} feature(s) for {2} {3}.", Storage.FileLocation, file.Features.Count,
                file.DeviceInfo.DeviceName, file.DeviceInfo.DeviceVersion);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Checks that the program has a plug-in for every feature of the file and, when the
    /// workflow checks the device model, that the file is meant for the identified device (a
    /// scheduler file names no device).
    /// </summary>
    public class CheckIfDeviceMatchesFileActivity : WorkflowActivity
    {
        public CheckIfDeviceMatchesFileActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            var file = Storage.FeatureConfigFileData;
            var unknown = file.Features.FirstOrDefault(feature => !ConfiguredFeature.Plugins.ContainsKey(feature.FeatureId));
            if (unknown != null)
            {
                return Fail(ExitCode.FeatureNotSupported, "Feature {0} of the file is not supported.", unknown.FeatureId);
            }

            var device = Storage.ReadDevice;
            if (Storage.WorkflowConfiguration.CheckDeviceModel && Storage.ConfigurationType != DeviceConfigurationType.SingleShotScheduler &&
                (file.DeviceInfo.DeviceName != device.DeviceName || file.DeviceInfo.DeviceVersion != device.DeviceVersion ||
                 (file.DeviceInfo.DeviceTwelveNc.Length > 0 && file.DeviceInfo.DeviceTwelveNc != device.TwelveNc)))
            {
                return Fail(ExitCode.DeviceDoesNotMatchFile, "The feature configuration file is meant for {0} {1} {2}, the device is {3} {4}.",
                    file.DeviceInfo.DeviceName, file.DeviceInfo.DeviceVersion, file.DeviceInfo.DeviceTwelveNc, device.DisplayName, device.TwelveNc);
            }

            Log("The features of the file match device {0}.", device.DisplayName);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Hands each feature of the file to its plug-in: a view model set up for the device's
    /// properties takes the file's values, and a data handler with the plug-in's script is made
    /// for it.
    /// </summary>
    public class ConvertFeatureDataActivity : WorkflowActivity
    {
        public ConvertFeatureDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.FeatureFileInvalid;

        protected override IMessagePurpose Execute()
        {
            Storage.Features.Clear();
            foreach (var data in Storage.FeatureConfigFileData.Features)
            {
                var feature = new ConfiguredFeature(ConfiguredFeature.Plugins[data.FeatureId], data);
                var viewModel = feature.Plugin.GetViewModel(data.FeatureVersion);
                feature.Plugin.InitializeViewModel(Storage.DeviceProperties, viewModel, Storage.DeviceNode);
                var fileHandler = feature.Plugin.GetDataHandler(viewModel);
                string error = null;
                fileHandler.ErrorMessage += (sender, e) => error = e.Message;
                var model = ((IFileDataHandler)fileHandler).SetFeatureData(data, false, true);
                if (model == null)
                {
                    return Fail(ExitCode.FeatureFileInvalid, error);
                }

                var handler = feature.Plugin.GetDataHandler(model);
                handler.Script = feature.Plugin.GetScript(FeatureScripts.COMMISSIONING, Storage.CommunicationManager);
                handler.ReadNode = handler.WriteNode = Storage.DeviceNode;
                feature.DataHandler = handler;
                Storage.Features.Add(feature);
            }

            Log("{0} feature(s) converted.", Storage.Features.Count);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Checks that the file holds features, unless a scheduler file takes its place, and that
    /// each one's values are valid.
    /// </summary>
    public class FeatureCompletenessValidationActivity : WorkflowActivity
    {
        public FeatureCompletenessValidationActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            if (Storage.Features.Count == 0 && Storage.ConfigurationType != DeviceConfigurationType.SingleShotScheduler)
            {
                return Fail(ExitCode.FeatureFileInvalid, "The feature configuration file holds no features.");
            }

            foreach (var feature in Storage.Features)
            {
                var model = feature.DataHandler.Model;
                model.Validate();
                if (!model.IsValid)
                {
                    return Fail(ExitCode.FeatureDataInvalid, "The values of feature {0} are not valid: {1}", feature.FeatureId,
                        string.Join(", ", model.Parameters.Values.Where(parameter => parameter.Status == FeatureGenerics.ViewModel.ParameterStatus.Invalid)
                            .Select(parameter => parameter.Name + " " + parameter.StatusMessage)));
                }
            }

            Log("The values of every feature are valid.");
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Marks every feature of the file to be written, and none as written yet.
    /// </summary>
    public class SetFeatureWriteFlagsActivity : WorkflowActivity
    {
        public SetFeatureWriteFlagsActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Storage.FeaturesWrittenToDevice.Clear();
            foreach (var feature in Storage.Features)
            {
                feature.WriteEnabled = true;
            }

            Log("{0} feature(s) will be written.", Storage.Features.Count);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Writes the values of each feature marked for writing to the device.
    /// </summary>
    public class WriteFeatureDataActivity : WorkflowActivity
    {
        public WriteFeatureDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.WriteFailed;

        protected override IMessagePurpose Execute()
        {
            Storage.SetCurrentStep(nameof(Step.ConfigureDevice));
            foreach (var feature in Storage.Features.Where(feature => feature.WriteEnabled))
            {
                feature.DataHandler.WriteConfiguration();
                Storage.FeaturesWrittenToDevice.Add(feature);
                Log("Feature {0} written to device {1}.", feature.FeatureId, Storage.ReadDevice.DisplayName);
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Reads each feature back from the device and compares it with the values written.
    /// </summary>
    public class VerifyFeatureDataActivity : WorkflowActivity
    {
        public VerifyFeatureDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.VerifyFailed;

        protected override IMessagePurpose Execute()
        {
            foreach (var feature in Storage.Features)
            {
                if (!feature.DataHandler.VerifyConfiguration())
                {
                    return Fail(ExitCode.VerifyFailed, "The device does not hold the values of feature {0}.", feature.FeatureId);
                }

                Log("Feature {0} verified.", feature.FeatureId);
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Reads the values of each feature from the device, for the data log and the label data.
    /// </summary>
    public class ReadFeatureDataActivity : WorkflowActivity
    {
        public ReadFeatureDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.ReadFailed;

        protected override IMessagePurpose Execute()
        {
            foreach (var feature in Storage.Features)
            {
                feature.DataHandler.ReadConfiguration();
                feature.ReadBack = ((IFileDataHandler)feature.Plugin.GetDataHandler(feature.DataHandler.TempModel)).GetFeatureData(true);
                Log("Feature {0} read back: {1}", feature.FeatureId, string.Join(", ",
                    feature.Serialize().ItemValues.Select(item => item.ItemName + "=" + item.ItemValue)));
            }

            return new SuccessPurpose();
        }
    }
}
