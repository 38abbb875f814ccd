using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikComboBoxWpf : ComboBox
    {
        static ZentevikComboBoxWpf()
        {
            // Uses the theme style keyed to this combo box type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ZentevikComboBoxWpf),
                new FrameworkPropertyMetadata(typeof(ZentevikComboBoxWpf)));
        }
    }
}
