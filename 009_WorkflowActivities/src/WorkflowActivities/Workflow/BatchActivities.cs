using System;
using System.Globalization;
using System.Linq;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Sets up the batch for the configuration mode: one device in single-shot mode, no limit in
    /// unlimited mode, and in batch mode the size the person enters.
    /// </summary>
    public class ConfigureBatchActivity : WorkflowActivity
    {
        public ConfigureBatchActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            switch (Storage.ConfigurationMode)
            {
                case DeviceConfigurationMode.Batch:
                    if (WaitForUserInput)
                    {
                        var action = AskUser(Step.EnterBatchSize, string.Empty);
                        if (action != UserAction.Continue)
                        {
                            return PurposeOf(action);
                        }
                    }

                    if (Storage.BatchSize == 0)
                    {
                        return new RetryPurpose();
                    }

                    break;
                case DeviceConfigurationMode.Unlimited:
                    Storage.BatchSize = 0;
                    break;
                default:
                    Storage.BatchSize = 1;
                    break;
            }

            Storage.BatchProgress = 0;
            Storage.DataLoggingBatchFileName = string.Format(CultureInfo.InvariantCulture, "Batch_{0:yyyyMMddHHmmss}", DateTime.Now);
            Log("Batch of {0} device(s).", Storage.BatchSize == 0 ? "any number of" : Storage.BatchSize.ToString(CultureInfo.InvariantCulture));
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Counts the device as done and ends the batch once it holds as many devices as its size.
    /// </summary>
    public class BatchCompleteGuardActivity : WorkflowActivity
    {
        public BatchCompleteGuardActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Storage.BatchProgress++;
            Storage.FirstTimeOrBatchCanceled = false;
            Log("{0} device(s) of the batch done.", Storage.BatchProgress);
            return Storage.BatchSize > 0 && Storage.BatchProgress >= Storage.BatchSize ? new BatchSuccessPurpose() : new SuccessPurpose();
        }
    }

    /// <summary>
    /// Ends the batch; with user input the person sees that it is finished before the next file.
    /// </summary>
    public class FinishBatchActivity : WorkflowActivity
    {
        public FinishBatchActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Log("The batch of {0} device(s) is finished.", Storage.BatchProgress);
            if (WaitForUserInput)
            {
                AskUser(Step.BatchFinished, string.Empty);
            }

            Storage.BatchProgress = 0;
            Storage.DataLoggingBatchFileName = string.Empty;
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// With user input, lets the person enter the device's two values of specific data; they go
    /// to its label data and data log.
    /// </summary>
    public class AddSpecificLabelDataActivity : WorkflowActivity
    {
        public AddSpecificLabelDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            if (WaitForUserInput)
            {
                var action = AskUser(Step.SpecificLabelData, string.Empty);
                if (action != UserAction.Continue)
                {
                    return PurposeOf(action);
                }
            }

            Log("Specific label data: {0}, {1}.", Storage.SpecificLabelDataValue1, Storage.SpecificLabelDataValue2);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Draws the device's label in the label layout, when labels are printed.
    /// </summary>
    public class WorkflowGenerateLabelImageActivity : WorkflowActivity
    {
        public WorkflowGenerateLabelImageActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.PrintingFailed;

        protected override IMessagePurpose Execute()
        {
            if (!Storage.LabelDataPrinterEnable)
            {
                return new SuccessPurpose();
            }

            var lines = Storage.LabelLayout.Lines(Storage);
            Storage.LabelImage = Storage.LabelLayout.Draw(lines, Storage.ReadDevice.DeviceIdentifier);
            Log("Label image of {0} line(s) generated.", lines.Count);
            return new SuccessPurpose();
        }
    }
}
