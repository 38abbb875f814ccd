using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for WizardPage.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class WizardPage : UserControl
    {
        /// <summary>
        /// Constructs Workflow application screen.
        /// </summary>
        public WizardPage()
        {
            // No control is hidden or cleared here, so the XAML defaults apply.
            InitializeComponent();
        }
    }
}
