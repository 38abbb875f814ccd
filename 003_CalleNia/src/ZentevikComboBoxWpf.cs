/*
 * A combo box that looks up its default style by its own type rather than ComboBox's.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikComboBoxWpf : ComboBox
    {
        static ZentevikComboBoxWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikComboBoxWpf), new FrameworkPropertyMetadata(typeof(ZentevikComboBoxWpf)));
        }
    }
}
