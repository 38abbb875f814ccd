using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikComboBoxItemWpf : ComboBoxItem
    {
        static ZentevikComboBoxItemWpf()
        {
            // Points the default style lookup at a style keyed to this item type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ZentevikComboBoxItemWpf),
                new FrameworkPropertyMetadata(typeof(ZentevikComboBoxItemWpf)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
