using System.Windows;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Interaction logic for ErrorDialogView.xaml
    /// </summary>
    public partial class ErrorDialogView
    {
        /// <summary>
        /// The partial declaration names no base type, so the Window base comes from the XAML root.
        /// </summary>
        public ErrorDialogView()
        {
            InitializeComponent();
        }
    }
}
