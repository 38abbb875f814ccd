/*
 * Code-behind for a BaseView window that only loads its markup.
 */
namespace MultiOneWorkflowGUI.Views
{
    public partial class ConnectionSettingsView : BaseView
    {
        public ConnectionSettingsView()
        {
            InitializeComponent();
        }
    }
}
