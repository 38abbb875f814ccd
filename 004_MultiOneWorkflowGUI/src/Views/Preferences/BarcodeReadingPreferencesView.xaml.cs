namespace MultiOneWorkflowGUI.Views.Preferences
{
    /// <summary>
    /// Interaction logic for BarcodeReadingPreferencesView.xaml
    /// </summary>
    public partial class BarcodeReadingPreferencesView
    {
        public BarcodeReadingPreferencesView()
        {
            // Only loads the XAML; the controls keep their XAML defaults.
            InitializeComponent();
        }

    }
}
