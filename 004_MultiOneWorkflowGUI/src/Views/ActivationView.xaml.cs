/*
 * Code-behind for a window derived from BaseView, so it can show message boxes; its one handler
 * closes the window.
 */
using System.Windows;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for ActivationView.xaml
    /// </summary>
    public partial class ActivationView : BaseView
    {
        public ActivationView()
        {
            InitializeComponent();
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
