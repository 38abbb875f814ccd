using System;
using System.Drawing;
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
            return Storage.BatchSize > 0 && Storage.BatchProgress >= Storage.BatchSize ? (IMessagePurpose)new BatchSuccessPurpose() : new SuccessPurpose();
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
    /// Draws the label data as the label image to print, when labels are printed.
    /// </summary>
    public class WorkflowGenerateLabelImageActivity : WorkflowActivity
    {
        private const int WIDTH = 400;
        private const int LINE_HEIGHT = 16;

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

            var lines = Storage.LabelData.SelectMany(item => new[] { item.ItemName }
                .Concat(item.ItemValues.Select(value => "  " + value.ItemName + ": " + value.ItemValue))).ToList();
            var image = new Bitmap(WIDTH, LINE_HEIGHT * (lines.Count + 1));
            using (var graphics = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 9))
            {
                graphics.Clear(Color.White);
                for (var i = 0; i < lines.Count; i++)
                {
                    graphics.DrawString(lines[i], font, Brushes.Black, 0, i * LINE_HEIGHT);
                }
            }

            Storage.LabelImage = image;
            Log("Label image of {0} line(s) generated.", lines.Count);
            return new SuccessPurpose();
        }
    }
}
