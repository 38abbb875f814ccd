/*
 * Code-behind for a window whose only logic is that clicking OK closes it; the rest comes from its
 * markup.
 */
using System.Windows;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for ThirdPartyComponentsView.xaml
    /// </summary>
    public partial class ThirdPartyComponentsView
    {
        public ThirdPartyComponentsView()
        {
            InitializeComponent();
        }

        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
