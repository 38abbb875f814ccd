using System.Collections.Generic;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Generic
{
    /// <summary>
    /// Starts a run: clears what an earlier run left in the storage and checks the workflow
    /// configuration.
    /// </summary>
    public class PrepareSystemActivity : WorkflowActivity
    {
        public PrepareSystemActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Storage.SetCurrentStep(nameof(Step.PrepareSystem));
            Storage.LastExitCode = ExitCode.Success;
            Storage.ConfigurationResult = ConfigurationResult.NotConfigured;
            Storage.FeatureConfigFileData = null;
            Storage.Features = new List<ConfiguredFeature>();
            Storage.FeaturesWrittenToDevice = new List<IFeatureInfo>();
            Storage.ReadDevice = null;
            Storage.DeviceNode = null;
            Storage.DeviceProperties = null;
            if (!Storage.WorkflowConfiguration.IsValid)
            {
                return Fail(ExitCode.WorkflowFileInvalid, "The workflow configuration is not valid: {0}", Storage.WorkflowConfiguration.ErrorMessage);
            }

            Log("The system is prepared for {0}.", Storage.CommunicationType);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Ends a run and reports how it ended; with user input, a failure is shown to the person
    /// with its message until they answer.
    /// </summary>
    public class StopActivity : WorkflowActivity
    {
        public StopActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Log("The workflow ended with exit code {0}.", Storage.PrintableLastExitCode);
            if (WaitForUserInput && Storage.LastExitCode != ExitCode.Success)
            {
                AskUser(Step.Failed, Storage.LastErrorMessage);
            }

            return new SuccessPurpose();
        }
    }
}
