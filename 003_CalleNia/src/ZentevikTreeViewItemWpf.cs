/*
 * TreeViewItem subclass whose default style key is its own type, so a theme style for it applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikTreeViewItemWpf : TreeViewItem
    {
        static  ZentevikTreeViewItemWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTreeViewItemWpf), new FrameworkPropertyMetadata(typeof(ZentevikTreeViewItemWpf)));
        }
    }
}
