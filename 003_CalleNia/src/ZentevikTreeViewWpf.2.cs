namespace CalleNia
{
    using System.Windows;
    using System.Windows.Controls;

    public class ZentevikTreeViewWpf : TreeView
    {
        static ZentevikTreeViewWpf()
        {
            // Makes WPF apply the theme style keyed by this type, not TreeView's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTreeViewWpf), new FrameworkPropertyMetadata(typeof(ZentevikTreeViewWpf)));
        }

        public ZentevikTreeViewWpf()
        {
            
        }
    }
}
