/*
 * Shows a template step whose label, left and right buttons, icon, input field and barcode scanner
 * start empty or hidden, and focuses the first visible control once loaded. Key and mouse handlers
 * keep the right button from acting on input that fails BatchSizeValidationRule, and Return with
 * input text triggers it.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using MultiOneWorkflowGUI.ViewModels;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for TemplateView.xaml
    /// </summary>
    public partial class TemplateView
    {
        public TemplateView()
        {
            InitializeComponent();
            LblInputField.Content = string.Empty;
            BtnLeft.Visibility = Visibility.Hidden;
            BtnRight.Visibility = Visibility.Hidden;
            ImgIcon.Visibility = Visibility.Hidden;
            TbInputField.Visibility = Visibility.Hidden;
            BarcodeScanner.Visibility = Visibility.Hidden;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Holding Alt reports the key as Key.System, so O is read from SystemKey; Space is
            // always swallowed, and Alt+O is swallowed while the field's text fails the batch size
            // rule.
            if (e.Key == Key.Space ||
                (!BatchSizeValidationRule.Validate(TbInputField.Text, null).IsValid && Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.O))
            {
                e.Handled = true;
            }
            if (e.Key == Key.Return && !BatchSizeValidationRule.Validate(TbInputField.Text, null).IsValid && TbInputField.Visibility == Visibility.Visible)
            {
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Return with any input text presses BtnRight through its automation Invoke pattern,
            // which raises its Click as a mouse click would.
            if (e.Key == Key.Return && TbInputField.Text.Length > 0)
            {
                var peer = new ButtonAutomationPeer(BtnRight);
                if (peer.GetPattern(PatternInterface.Invoke) is IInvokeProvider invokeProv) invokeProv.Invoke();
            }
        }

        /// <summary>
        /// Focus goes to the first visible of the input field, left button and right button; the
        /// field's text is selected so typing replaces it.
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (TbInputField.Visibility == Visibility.Visible)
            {
                TbInputField.Focus();
                TbInputField.SelectAll();
                return;
            }
            if(BtnLeft.Visibility == Visibility.Visible)
            {
                BtnLeft.Focus();
                return;
            }
            if(BtnRight.Visibility == Visibility.Visible)
            {
                BtnRight.Focus();
            }
        }

        private void BtnRightOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (TbInputField.IsVisible)
            {
                e.Handled = !BatchSizeValidationRule.Validate(TbInputField.Text, null).IsValid;
            }
        }

        /// <summary>
        /// Each typed chunk must parse as an int, so "7" passes while "." or "-" is blocked.
        /// </summary>
        private void TbInputFieldOnPreviewTextInput(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            if (!int.TryParse(textCompositionEventArgs.Text, out int number))
            {
                textCompositionEventArgs.Handled = true;
            }
        }
    }
}
