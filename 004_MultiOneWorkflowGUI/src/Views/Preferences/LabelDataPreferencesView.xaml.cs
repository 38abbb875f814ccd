/*
 * Filters text typed into a label data box so that only digits and one decimal point reach it.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace MultiOneWorkflowGUI.Views.Preferences
{
    /// <summary>
    /// Interaction logic for LabelDataPreferencesView.xaml
    /// </summary>
    public partial class LabelDataPreferencesView
    {
        public LabelDataPreferencesView()
        {
            InitializeComponent();
        }

        public void NumericTextBoxInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("^[0-9]*(?:\\.[0-9]*)?$");
            // With "3.5" in the box, a typed "." matches the pattern but is blocked because the
            // box already holds a dot.
            if (regex.IsMatch(e.Text) &&
                (e.Text != "." || !((TextBox)sender).Text.Contains(e.Text)))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
