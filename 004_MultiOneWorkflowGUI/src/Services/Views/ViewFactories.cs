using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MultiOneWorkflowGUI.ViewModels;
using MultiOneWorkflowGUI.Views;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.Services.Views
{
    public enum ViewFeedbackType
    {
        Neutral,
        Positive,
        Negative
    }

    /// <summary>
    /// Makes the main window's pages, each with its view model.
    /// </summary>
    public class MainPageViewFactory
    {
        private readonly WorkflowStorage _storage;
        private readonly WizardPageViewFactory _wizardPageViewFactory;

        public MainPageViewFactory(WorkflowStorage storage, WizardPageViewFactory wizardPageViewFactory)
        {
            _storage = storage;
            _wizardPageViewFactory = wizardPageViewFactory;
        }

        public UserControl GetStartupPage(IFileSystemService fileSystemService) =>
            new StartupPage { DataContext = new StartupPageViewModel(_storage, fileSystemService) };

        public UserControl GetPrepareSystemView() => new PrepareSystemView { DataContext = new PrepareSystemViewModel(_storage) };

        public UserControl GetWizardPage() => new WizardPage { DataContext = new WizardPageViewModel(_storage, _wizardPageViewFactory) };
    }

    /// <summary>
    /// A wizard page's activity view and which parts of the page it shows.
    /// </summary>
    public class WizardPageBaseView
    {
        public UserControl UserControl { get; set; }

        public bool CancelBatchVisible { get; set; }

        public bool FileLocationVisible { get; set; }

        public bool SchedulerFileLocationVisible { get; set; }

        public bool FinishBatchVisible { get; set; }

        public bool ProgressBarVisible { get; set; }

        public bool FeaturesWrittenVisible { get; set; }
    }

    /// <summary>
    /// Makes the activity view of a step: the batch size entry, the specific data entry, or the
    /// template view with the step's message, which is good news when a device is done and bad
    /// news when the run has an error. After a failed scan, the person scans again (retry, back
    /// to the start page) or goes on with the file chosen before.
    /// </summary>
    public class WizardPageViewFactory
    {
        private readonly WorkflowStorage _storage;

        public WizardPageViewFactory(WorkflowStorage storage)
        {
            _storage = storage;
        }

        public WizardPageBaseView GetView(Step step, string guiMessage)
        {
            var batch = _storage.ConfigurationMode == DeviceConfigurationMode.Batch;
            var view = new WizardPageBaseView
            {
                FileLocationVisible = true,
                SchedulerFileLocationVisible = !string.IsNullOrEmpty(_storage.SchedulerFileLocation),
                CancelBatchVisible = batch,
                FinishBatchVisible = batch && step == Step.DeviceDone,
                ProgressBarVisible = batch,
                FeaturesWrittenVisible = step == Step.DeviceDone
            };
            var feedback = step == Step.DeviceDone || step == Step.BatchFinished ? ViewFeedbackType.Positive
                : _storage.LastExitCode != ExitCode.Success ? ViewFeedbackType.Negative : ViewFeedbackType.Neutral;
            var generic = new GenericViewModel(_storage, feedback, guiMessage);
            switch (step)
            {
                case Step.EnterBatchSize:
                    var batchSize = Template(new EnterBatchSizeViewModel(_storage, feedback, guiMessage), "_OK", nameof(GenericViewModel.OkCommand));
                    batchSize.TbInputField.Visibility = Visibility.Visible;
                    batchSize.LblInputField.Content = "Batch size:";
                    view.UserControl = batchSize;
                    break;
                case Step.SpecificLabelData:
                    view.UserControl = new SpecificLabelDataView { DataContext = new SpecificLabelDataViewModel(_storage) };
                    break;
                case Step.OpenFileSelection:
                    var openFile = Template(generic, "_Retry", nameof(GenericViewModel.RetryCommand));
                    Show(openFile.BtnLeft, "_OK", nameof(GenericViewModel.OkCommand));
                    view.UserControl = openFile;
                    break;
                case Step.DiscoverDevices:
                    view.UserControl = Template(generic, "_Connected", nameof(GenericViewModel.DeviceConnectedCommand));
                    break;
                case Step.IdentifyDevice:
                    view.UserControl = Template(generic, "_Retry", nameof(GenericViewModel.RetryCommand));
                    break;
                case Step.ValidatePrinter:
                    var printer = Template(generic, "_Retry", nameof(GenericViewModel.RetryCommand));
                    Show(printer.BtnLeft, "_Skip", nameof(GenericViewModel.SkipCommand));
                    view.UserControl = printer;
                    break;
                default:
                    view.UserControl = Template(generic, "_OK", nameof(GenericViewModel.OkCommand));
                    break;
            }

            return view;
        }

        /// <summary>
        /// The template view with its right button showing the text and running the command; its
        /// batch size field is bound only for the view model that has one.
        /// </summary>
        private static TemplateView Template(GenericViewModel viewModel, string text, string command)
        {
            var view = new TemplateView { DataContext = viewModel };
            if (!(viewModel is EnterBatchSizeViewModel))
            {
                BindingOperations.ClearBinding(view.TbInputField, TextBox.TextProperty);
            }

            Show(view.BtnRight, text, command);
            return view;
        }

        private static void Show(ButtonBase button, string text, string command)
        {
            button.Visibility = Visibility.Visible;
            button.Content = text;
            button.SetBinding(ButtonBase.CommandProperty, command);
        }
    }
}
