using System;
using System.Windows;
using System.Windows.Input;
using ActivitiesInterface;
using MultiOneWorkflowGUI.Commands;
using MultiOneWorkflowGUI.Services;
using MultiOneWorkflowGUI.Services.Views;
using Utility;
using WorkflowActivities.Storage;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// View model for generic views.
    /// </summary>
    public class GenericViewModel : ViewModel
    {
        /// <summary>
        /// Fixed when constructed; the screens never change them afterwards.
        /// </summary>
        private readonly string _statusText;
        private readonly Visibility _showTarget;
        /// <summary>
        /// Null unless the second constructor is used, and ShowOpenFileWindow passes it on as it
        /// is.
        /// </summary>
        private readonly IFileSystemService _ioService;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericViewModel" /> class.
        /// </summary>
        /// <param name="storage">The workflow storage.</param>
        /// <param name="feedbackType">Type of the feedback view to show.</param>
        /// <param name="statusText">The status text to show.</param>
        /// <param name="showTarget">The visibility of the target image.</param>
        public GenericViewModel(WorkflowStorage storage, ViewFeedbackType feedbackType, string statusText, Visibility showTarget = Visibility.Hidden)
            : base(storage)
        {
            FeedbackType = feedbackType;
            _statusText = statusText;
            _showTarget = showTarget;

            // Plays on construction, so every new view model with feedback makes a sound.
            PlaySound(feedbackType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericViewModel" /> class.
        /// </summary>
        /// <param name="storage">The workflow storage.</param>
        /// <param name="ioService">I/O service.</param>
        public GenericViewModel(WorkflowStorage storage, IFileSystemService ioService)
            : this(storage, ViewFeedbackType.Neutral, string.Empty, Visibility.Hidden)
        {
            // Runs after the chained constructor, which has already played its sound, which here
            // is none.
            _ioService = ioService;
        }

        /// <summary>
        /// Gets the command for the OK button.
        /// </summary>
        public ICommand OkCommand => new RelayCommand(parameter => OkButtonClickedCommand());

        /// <summary>
        /// Gets the command for the retry button.
        /// </summary>
        public ICommand RetryCommand => new RelayCommand(o => RetryButtonClickedCommand());

        /// <summary>
        /// Gets the command for the skip device button.
        /// </summary>
        public ICommand SkipCommand => new RelayCommand(o => SkipButtonClickedCommand());

        /// <summary>
        /// Gets the command for the proceed button.
        /// </summary>
        public ICommand ProceedCommand => new RelayCommand(parameter => ProceedButtonClickedCommand());

        /// <summary>
        /// Gets the command for the exit button.
        /// </summary>
        public ICommand ExitCommand => new RelayCommand(o => System.Windows.Application.Current.Shutdown());

        /// <summary>
        /// Gets the command when a device has been connected.
        /// </summary>
        public ICommand DeviceConnectedCommand => new RelayCommand(o => UserSaidOk());

        /// <summary>
        /// Gets the command for the show open file window button.
        /// Opens the open file window.
        /// </summary>
        public ICommand ShowOpenFileCommand
        {
            get
            {
                // Returns null outside manual selection, so a bound button gets no command.
                return Storage.FeatureFileSelectionMode == FeatureFileSelectionMode.ManualSelection ?
                    new RelayCommand(parameter => ShowOpenFileWindow()) : null;
            }
        }

        /// <summary>
        /// Gets the feedback type.
        /// </summary>
        public ViewFeedbackType FeedbackType { get; }

        /// <summary>
        /// Gets a value indicating whether or not the feedback type is positive.
        /// </summary>
        public bool FeedbackTypePositive => FeedbackType == ViewFeedbackType.Positive;

        /// <summary>
        /// Gets a value indicating whether or not the feedback view should be shown.
        /// </summary>
        public bool FeedbackVisible => FeedbackType == ViewFeedbackType.Negative || FeedbackType == ViewFeedbackType.Positive;

        /// <summary>
        /// Gets an error message based on the last exit code.
        /// </summary>
        public string ErrorMessage => Storage.PrintableLastExitCode;

        /// <summary>
        /// Gets a value indicating whether or not the target image is shown.
        /// </summary>
        public Visibility ShowTarget => _showTarget;

        /// <summary>
        /// Gets the name of the most recently added device.
        /// </summary>
        public string ConnectedDeviceName => Storage.ReadDevice != null ? Storage.ReadDevice.DisplayName : string.Empty;

        /// <summary>
        /// Gets the status text.
        /// </summary>
        public string StatusText => _statusText;

        private void OkButtonClickedCommand()
        {
            // Set on a worker thread so a workflow that waits on this value does not block the UI.
            Threading.ThreadedExecution(() => Storage.UserAction = UserAction.Continue, "OkThread");
        }

        private void RetryButtonClickedCommand()
        {
            Threading.ThreadedExecution(() => Storage.UserAction = UserAction.Retry, "RetryThread");
        }

        private void SkipButtonClickedCommand()
        {
            Threading.ThreadedExecution(() => Storage.UserAction = UserAction.Skip, "SkipThread");
        }

        private void ProceedButtonClickedCommand()
        {
            Threading.ThreadedExecution(() => Storage.UserAction = UserAction.Continue, "UserActionContinueThread");
        }

        private void UserSaidOk()
        {
            Threading.ThreadedExecution(
                () =>
                {
                    // The device flag is set before the action, so a waiter that sees Continue
                    // also sees the device.
                    Storage.DeviceConnected = true;
                    Storage.UserAction = UserAction.Continue;
                },
                "UserSaidOkThread");
        }

        private void ShowOpenFileWindow()
        {
            new ShowOpenFileWindowCommand().Execute(Storage, _ioService);
        }

        /// <summary>
        /// Positive maps to success and negative to failure; any other type plays nothing.
        /// </summary>
        private void PlaySound(ViewFeedbackType feedbackType)
        {
            bool? succeeded = feedbackType switch
            {
                ViewFeedbackType.Positive => true,
                ViewFeedbackType.Negative => false,
                _ => null
            };

            if (succeeded != null)
            {
                IMakeSound makeSound = new Sound();

                if (succeeded == true)
                {
                    // Played on its own thread so the view is not held up while it plays.
                    Threading.ThreadedExecution(() => makeSound.Success(), "BeepThread");
                }
                else
                {
                    Threading.ThreadedExecution(() => makeSound.Failure(), "BeepThread");
                }
            }
        }
    }
}
