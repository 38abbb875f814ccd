/*
 * Code-behind for a user control that loads its markup and declares a Loaded handler whose body is
 * empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for PrepareSystemView.xaml
    /// </summary>
    public partial class PrepareSystemView : UserControl
    {
        public PrepareSystemView()
        {
            InitializeComponent();
        }
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
