namespace MultiOneWorkflowGUI.Views.Preferences
{
    /// <summary>
    /// Interaction logic for ConfigurationPreferencesView.xaml
    /// </summary>
    public partial class ConfigurationPreferencesView
    {
        public ConfigurationPreferencesView()
        {
            // Only loads the XAML; the controls keep their XAML defaults.
            InitializeComponent();
        }
    }
}
