/*
 * Keyboard handling for a two-field entry view: Return in txtValue1 moves focus to the next
 * element, and Return in txtValue2 clicks btnRight as a user press would. On load, focus goes to
 * txtValue1 if visible, otherwise to btnRight if visible, otherwise nowhere.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Input;
using System.Windows.Controls;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Key = System.Windows.Input.Key;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for SpecificLabelDataView.xaml
    /// </summary>
    public partial class SpecificLabelDataView
    {
        public SpecificLabelDataView()
        {
            InitializeComponent();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == Key.Return)
            {
                if (txtValue1.IsFocused)
                {
                    MoveToNextUIElement(e);
                }
                else if (txtValue2.IsFocused)
                {
                    // The automation Invoke pattern raises the button's click the way a real press
                    // does, so its click handler or command runs without synthesised input.
                    ButtonAutomationPeer peer = new ButtonAutomationPeer(this.btnRight);
                    IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                    if (invokeProv != null)
                    {
                        invokeProv.Invoke();
                    }
                }
            }
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Visibility is checked first because a collapsed or hidden element can't take focus.
            if (this.txtValue1.Visibility == Visibility.Visible)
                this.txtValue1.Focus();

            else if (this.btnRight.Visibility == Visibility.Visible)
                this.btnRight.Focus();
        }

        private void MoveToNextUIElement(KeyEventArgs e)
        {
            FocusNavigationDirection direction = FocusNavigationDirection.Next;
            TraversalRequest traversalRequest = new TraversalRequest(direction);
            UIElement elementWithFocus = System.Windows.Input.Keyboard.FocusedElement as UIElement;
            // Handled is set only when focus actually moved, so when there is no next element the
            // Return key keeps routing to other handlers.
            if (elementWithFocus != null && elementWithFocus.MoveFocus(traversalRequest))
                e.Handled = true;
        }
    }
}
