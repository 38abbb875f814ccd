using System.Windows.Forms;

namespace ZentevikWidgets
{
    /// <summary>
    /// A message box owned by the window it is shown over.
    /// </summary>
    public static class ZentevikMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) =>
            MessageBox.Show(owner, text, caption, buttons);
    }
}
