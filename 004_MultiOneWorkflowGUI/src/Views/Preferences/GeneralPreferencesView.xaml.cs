using System.Windows.Controls;

namespace MultiOneWorkflowGUI.Views.Preferences
{
    /// <summary>
    /// View for general preferences.
    /// </summary>
    public partial class GeneralPreferencesView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPreferencesView" /> class.
        /// </summary>
        public GeneralPreferencesView()
        {
            // Loads the XAML named controls; they are null until this call has run.
            InitializeComponent();
        }
    }
}
