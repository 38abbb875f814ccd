using System;
using System.IO;
using System.Windows.Input;
using Languages.Resources;
using Utility;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// View model for an ErrorDialogView.
    /// </summary>
    public class ErrorDialogViewModel : ViewModel
    {
        /// <summary>
        /// Heights in device independent units for the collapsed and expanded states.
        /// </summary>
        private const int ORIGINAL_HEIGHT = 230;
        private const int EXPANDED_HEIGHT = 450;

        private bool _expanded;
        private int _windowHeight;
        private string _expandLogButtonText;

        /// <summary>
        /// Kept when the log file is missing, so a message is always shown.
        /// </summary>
        public string Message { get; } = "PLACEHOLDER";

        public string LogLocation { get; } = "PLACEHOLDER";

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorDialogViewModel" /> class.
        /// </summary>
        /// <param name="logLocation">Path of log file containing error message.</param>
        public ErrorDialogViewModel(string logLocation)
        {
            // Reads the file only if it exists, so a missing path leaves the defaults in place.
            if (!string.IsNullOrEmpty(logLocation) && File.Exists(logLocation))
            {
                Message = File.ReadAllText(logLocation);
                LogLocation = logLocation;
            }

            _windowHeight = ORIGINAL_HEIGHT;
            _expandLogButtonText = ComponentStrings.Generic_Button_Show;
        }

        /// <summary>
        /// The event triggered to request that the error dialog window is closed.
        /// </summary>
        public static event EventHandler RequestClose;

        /// <summary>
        /// Gets or sets the height of the error dialog window.
        /// </summary>
        public int WindowHeight
        {
            get => _windowHeight;

            set
            {
                // Skips notification when the value is unchanged, so no needless layout pass
                // happens.
                if (_windowHeight == value)
                {
                    return;
                }

                _windowHeight = value;
                InvokePropertyChanged(nameof(WindowHeight));
            }
        }

        /// <summary>
        /// Gets or sets the text shown on the button for opening and closing the message.
        /// </summary>
        public string ExpandLogButtonText
        {
            get => _expandLogButtonText;

            set
            {
                if (_expandLogButtonText == value)
                {
                    return;
                }

                _expandLogButtonText = value;
                InvokePropertyChanged(nameof(ExpandLogButtonText));
            }
        }

        /// <summary>
        /// Gets the command for the close button.
        /// Closes the window.
        /// </summary>
        public ICommand CloseCommand => new RelayCommand(parameter => InvokeRequestClose());

        /// <summary>
        /// Gets the command for the button for opening the log file.
        /// Opens the log file.
        /// </summary>
        public ICommand OpenLogCommand => new RelayCommand(parameter => OpenLogFile());

        /// <summary>
        /// Gets the command for the button for expanding the window and showing the message.
        /// </summary>
        public ICommand ExpandCommand => new RelayCommand(parameter => ExpandWindow());

        private void ExpandWindow()
        {
            // Each click toggles between the two heights and the two button texts together.
            _expanded = !_expanded;
            WindowHeight = _expanded ? EXPANDED_HEIGHT : ORIGINAL_HEIGHT;
            ExpandLogButtonText = _expanded ? ComponentStrings.Generic_Button_Hide : ComponentStrings.Generic_Button_Show;
        }

        private void OpenLogFile()
        {
            // Also true when the default is kept, and the existence check runs again in case the
            // file was removed.
            if (string.IsNullOrEmpty(LogLocation) || !File.Exists(LogLocation))
            {
                return;
            }

            try
            {
                // Opens the file with its associated program, and any failure is ignored.
                Process.StartProcess(LogLocation);
            }
            catch (Exception)
            {
            }
        }

        private void InvokeRequestClose()
        {
            // Static event raised with a null sender, so it closes every listening dialog.
            RequestClose?.Invoke(null, EventArgs.Empty);
        }
    }
}
