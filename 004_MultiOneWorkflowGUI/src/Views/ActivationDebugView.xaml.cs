/*
 * Code-behind for a debug window that loads its markup and offers a click handler that closes the
 * window.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for ActivationDebugView.xaml
    /// </summary>
    public partial class ActivationDebugView : Window
    {
        public ActivationDebugView()
        {
            InitializeComponent();
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
