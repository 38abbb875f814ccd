/*
 * Drives a licence activation window whose texts depend on two things: whether it opens before the
 * main program runs, and whether a fresh privileges adapter grants write access to the workflow
 * feature. Status properties are recomputed on every read, and UpdateView raises change notices so
 * bindings read them again. When not activated, the activation command shows the debug activation
 * dialog and then refreshes. When activated, it raises RequireDeactivateWindow for a yes/no
 * confirmation. RefreshStatus does its work on a new thread, which routes every UI change back
 * through CreatorDispatcher.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Input;
using MultiOneWorkflowGUI.Resources;
using PrivilegesWrapper;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels
{
    internal class ActivationViewModel : ViewModel
    {
        private const int CLOSE_BUTTON_WIDTH_NARROW = 75;
        private const int CLOSE_BUTTON_WIDTH_WIDE = 175;

        /// <summary>
        /// Fixed at construction; it selects the title, taskbar presence and close button text.
        /// </summary>
        private readonly bool _shownBeforeApplicationRuns;

        internal ActivationViewModel(bool shownBeforeApplicationRuns)
        {
            _shownBeforeApplicationRuns = shownBeforeApplicationRuns;
        }

        /// <summary>
        /// Raised only by Deactivate; the subscriber shows the message box and passes its result to
        /// HandleDeactivationResult.
        /// </summary>
        public event EventHandler<MessageBoxEventArgs> RequireDeactivateWindow;

        public string WindowTitle => _shownBeforeApplicationRuns
                                         ? NonLocalizableStrings.ActivationViewModel_TitleBeforeApplicationRuns
                                         : NonLocalizableStrings.ActivationViewModel_TitleWhileApplicationRuns;

        public bool ShowInTaskbar => _shownBeforeApplicationRuns;

        /// <summary>
        /// Trace: true gives the start text, false gives the restart text.
        /// </summary>
        public string CloseButtonContent => _shownBeforeApplicationRuns
                                                ? NonLocalizableStrings.ActivationViewModel_StartMultiOne
                                                : !_shownBeforeApplicationRuns
                                                    ? NonLocalizableStrings.ActivationViewModel_Restart
                                                    : NonLocalizableStrings.ActivationViewModel_Close;

        public int CloseButtonWidth => _shownBeforeApplicationRuns
                                           ? CLOSE_BUTTON_WIDTH_WIDE
                                           : !_shownBeforeApplicationRuns
                                               ? CLOSE_BUTTON_WIDTH_WIDE
                                               : CLOSE_BUTTON_WIDTH_NARROW;

        /// <summary>
        /// A new RelayCommand is built on each read of the property.
        /// </summary>
        public ICommand RefreshStatusCommand => new RelayCommand(parameter => RefreshStatus());

        /// <summary>
        /// Whether the licence lets the program run its workflows.
        /// </summary>
        public bool Activated => new PrivilegesAdapter().OperationAllowedOnFeature(Feature.Workflow, FeatureOperation.Write);

        /// <summary>
        /// Reading this evaluates Activated again, which constructs a new PrivilegesAdapter each
        /// time.
        /// </summary>
        public string KeyStatus => Activated ? "Activated" : "Not activated";

        /// <summary>
        /// Read from the shared target application profile on every access; UpdateView re-notifies
        /// it.
        /// </summary>
        public string Profile => DevLayer.Activity.TargetApplicationProfile.Profile.ToString();

        /// <summary>
        /// The software key and the 12NC it is for; both empty while no key is activated.
        /// </summary>
        public string Key => string.Empty;

        public string TwelveNc => string.Empty;

        public bool RefreshStatusVisible => true;

        public string ActivationButtonContent => Activated ? "Deactivate" : "Activate";

        /// <summary>
        /// Deactivates the key, or offers the debug activation when there is none.
        /// </summary>
        public ICommand ActivationCommand => new RelayCommand(parameter =>
        {
            // Chooses between the deactivation prompt and the debug activation, based on the
            // privilege state at click time.
            if (Activated)
            {
                Deactivate();
                return;
            }

            // ShowDialog is modal and returns only after the debug view closes, so the refresh
            // below sees any activation its OK button made.
            new Views.ActivationDebugView { DataContext = new ActivationDebugViewModel(new PrivilegesAdapter()) }.ShowDialog();
            ActivateUsingDebugActivation();
        });

        private void Deactivate()
        {
            // With no subscriber the null-conditional call does nothing, and no confirmation
            // appears.
            RequireDeactivateWindow?.Invoke(
                this,
                new MessageBoxEventArgs(
                    NonLocalizableStrings.ActivationViewModel_ConfirmDeactivateTitle,
                    NonLocalizableStrings.ActivationViewModel_ConfirmDeactivateText,
                    HandleDeactivationResult,
                    MessageBoxButtons.YesNo));
        }

        private void HandleDeactivationResult(DialogResult result)
        {
        }

        /// <summary>
        /// Activation has already happened in the debug dialog; this only refreshes the bindings to
        /// show the new state.
        /// </summary>
        private void ActivateUsingDebugActivation()
        {
            UpdateView();
        }

        /// <summary>
        /// The string names must match the property names exactly, or the bound controls will not
        /// re-read them.
        /// </summary>
        private void UpdateView()
        {
            InvokePropertyChanged("KeyStatus");
            InvokePropertyChanged("ActivationButtonContent");
            InvokePropertyChanged("RefreshStatusVisible");
            InvokePropertyChanged("Profile");
            InvokePropertyChanged("Key");
            InvokePropertyChanged("TwelveNc");
            InvokePropertyChanged(nameof(CloseButtonContent));
            InvokePropertyChanged(nameof(CloseButtonWidth));
        }

        private void RefreshStatus()
        {
            // The check runs off the UI thread, which stays responsive while it runs.
            Thread thread = new Thread(UpdateGenuineStatus);
            thread.Name = "Check genuine state";
            thread.Start();
        }

        private void UpdateGenuineStatus()
        {
            // These are three separate synchronous Invoke calls in order: set the wait cursor,
            // refresh the bindings, restore the cursor. Each runs on the dispatcher thread, which
            // is where Mouse.OverrideCursor must be set.
            CreatorDispatcher.Invoke(() => Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait);
            CreatorDispatcher.Invoke(UpdateView);
            CreatorDispatcher.Invoke(() => Mouse.OverrideCursor = null);
        }
    }
}
