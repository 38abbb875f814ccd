using ActivitiesInterface;
using PrinterModule;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    /// <summary>
    /// Checks, when labels are printed, that the label printer is installed; with user input the
    /// person may set it right and retry, skip the device or cancel.
    /// </summary>
    public class ValidateDirectPrinterActivity : WorkflowActivity
    {
        public ValidateDirectPrinterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.PrintingFailed;

        protected override IMessagePurpose Execute()
        {
            if (!Storage.LabelDataPrinterEnable || PrinterUtility.AllInstalledPrinters().Contains(Storage.LabelDataPrinter))
            {
                return new SuccessPurpose();
            }

            var message = string.Format("The label printer '{0}' is not installed.", Storage.LabelDataPrinter);
            return WaitForUserInput ? PurposeOf(AskUser(Step.ValidatePrinter, message)) : Fail(ExitCode.PrintingFailed, message);
        }
    }

    /// <summary>
    /// Prints the label image on the label printer, when labels are printed. The printer module
    /// names its errors; a code it does not name is the queue's normal state.
    /// </summary>
    public class PrintingActivity : WorkflowActivity
    {
        public PrintingActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.PrintingFailed;

        protected override IMessagePurpose Execute()
        {
            if (!Storage.LabelDataPrinterEnable)
            {
                return new SuccessPurpose();
            }

            PrinterEventArgs error = null;
            var printer = PrinterFactory.CreatePrinter(Storage.LabelDataPrinter, PrinterUtility.GetPrinterType(Storage.LabelDataPrinter));
            printer.PrintCommandIssued += (sender, e) => error = System.Enum.IsDefined(typeof(PrintExitCode), e.ExitCode) ? e : error;
            printer.Print(Storage.LabelImage);
            if (error != null)
            {
                return Fail(ExitCode.PrintingFailed, "The label could not be printed: {0}", error.ToStringCustom());
            }

            Log("Label printed on '{0}'.", Storage.LabelDataPrinter);
            return new SuccessPurpose();
        }
    }
}
