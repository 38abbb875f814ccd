/*
 * TreeView subclass whose default style key is its own type, so its theme style applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikTreeViewWpf : TreeView
    {
        static ZentevikTreeViewWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTreeViewWpf), new FrameworkPropertyMetadata(typeof(ZentevikTreeViewWpf)));
        }
    }
}
