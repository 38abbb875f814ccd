namespace CalleNia
{
    using System.Windows;
    using System.Windows.Controls;

    public class ZentevikTreeViewItemWpf : TreeViewItem
    {
        static ZentevikTreeViewItemWpf()
        {
            // Makes WPF apply the theme style keyed by this type, not TreeViewItem's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTreeViewItemWpf), new FrameworkPropertyMetadata(typeof(ZentevikTreeViewItemWpf)));
        }

        public ZentevikTreeViewItemWpf()
        {
            
        }
    }
}
