using System.Windows;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : BaseView
    {
        /// <summary>
        /// The values come from the AboutViewModel the caller sets as DataContext; a true
        /// noValidKey shows the line saying no valid hardware key was found.
        /// </summary>
        public AboutView(bool noValidKey)
        {
            InitializeComponent();

            LblNoValidKey.Visibility = noValidKey ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
