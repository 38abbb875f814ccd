namespace MultiOneWorkflowGUI.Views.Preferences
{
    /// <summary>
    /// Interaction logic for DataLoggingPreferencesView.xaml
    /// </summary>
    public partial class DataLoggingPreferencesView
    {
        public DataLoggingPreferencesView()
        {
            // Only loads the XAML; the controls keep their XAML defaults.
            InitializeComponent();
        }
    }
}
