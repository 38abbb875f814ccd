/*
 * Main window that captures barcode-scanner text while the view model reports barcode feature
 * selection mode. SubscribeEvents must run after MainViewModel is set: it listens for mode
 * notifications and applies the current mode at once. While capture is on, each text input on the
 * window goes to the view model; when it reports the input consumed, capture is paused until the
 * next mode notification re-enables it. Closing detaches the notification and shuts the view model
 * down.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MultiOneWorkflowGUI.ViewModels;
using Utility;
using Utility.EventArgs;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : BaseView
    {
        internal MainViewModel MainViewModel { get; set; }
        /// <summary>
        /// Records whether the text input handler is attached, so repeated mode notifications don't
        /// call SubscribeBarCode again.
        /// </summary>
        private bool _barCodeHandlerEnabled = false;

        public MainView()
        {
            InitializeComponent();

            this.Title = AssemblyInfo.GetApplicationTitle();
            this.Closing += OnClosing;
        }

        internal void SubscribeEvents()
        {
            if (MainViewModel != null)
            {
                MainViewModel.UpdateBarCodeModeSubscription += HandleBarCodeFeatureSelectionModeEvent;

                //Setup barcode handler base on the current mode
                HandleBarCodeFeatureSelectionMode(true);
            }
        }

        private void HandleBarCodeFeatureSelectionMode(bool enable)
        {
            // With enable false the handler is removed whatever the mode, which is how scanner
            // input pauses capture.
            if (MainViewModel.IsBarCodeFeatureSelectionMode() & enable)
            {
                if (!_barCodeHandlerEnabled)
                {
                    MainViewModel.SubscribeBarCode();
                    // Removing first keeps at most one copy attached; delegates built from the
                    // same target and method compare equal, so this new instance removes an
                    // earlier one.
                    this.RemoveHandler(TextInputEvent, new TextCompositionEventHandler(HandleInputFromBarCodeScanner));
                    this.AddHandler(TextInputEvent, new TextCompositionEventHandler(HandleInputFromBarCodeScanner));
                    _barCodeHandlerEnabled = true;
                }
            }
            else
            {
                this.RemoveHandler(TextInputEvent, new TextCompositionEventHandler(HandleInputFromBarCodeScanner));
                _barCodeHandlerEnabled = false;
            }
        }

        private void HandleBarCodeFeatureSelectionModeEvent(object sender, ResultEventArgs e)
        {
            HandleBarCodeFeatureSelectionMode(true);
        }

        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            if (MainViewModel != null)
                MainViewModel.UpdateBarCodeModeSubscription -= HandleBarCodeFeatureSelectionModeEvent;
            MainViewModel?.Shutdown();
        }

        private void HandleInputFromBarCodeScanner(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            // A true result means a dialog follows, so text input stops being routed to the
            // scanner until re-enabled.
            if (MainViewModel.ProcessBarCodeScannerTextInput(textCompositionEventArgs.Text))
            {
                //temporarily unsubscribe to textinput events as the dialog will take place
                HandleBarCodeFeatureSelectionMode(false);
            }
        }
    }
}
