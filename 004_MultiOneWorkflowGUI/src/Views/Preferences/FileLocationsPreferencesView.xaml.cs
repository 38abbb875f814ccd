namespace MultiOneWorkflowGUI.Views.Preferences
{
    /// <summary>
    /// Interaction logic for FileLocationsPreferencesView.xaml
    /// </summary>
    public partial class FileLocationsPreferencesView
    {
        public FileLocationsPreferencesView()
        {
            // Only loads the XAML; the controls keep their XAML defaults.
            InitializeComponent();
        }
    }
}
