/*
 * Code-behind for a startup user control that, once loaded, puts keyboard focus on OpenFileButton
 * so a key press can activate it straight away.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for StartupPage.xaml
    /// </summary>
    public partial class StartupPage : UserControl
    {
        public StartupPage()
        {
            InitializeComponent();
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
                this.OpenFileButton.Focus();
        }
    }
}
