/*
 * Code-behind for a BaseView window that does nothing beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for PreferencesView.xaml
    /// </summary>
    public partial class PreferencesView : BaseView
    {
        public PreferencesView()
        {
            InitializeComponent();
        }

    }
}
