using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace MultiOneWorkflowGUI.Views
{
    /// <summary>
    /// Wrapper class to set owner of a Window
    /// </summary>
    /// <remarks>
    /// Inspired from: http://faithlife.codes/blog/2008/07/how_to_wrap_an_hwnd_in_an_iwin32window/ 
    /// And http://stackoverflow.com/questions/9487623/wpf-set-forms-openfiledialog-owner
    /// </remarks>
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public WindowWrapper(Window window)
        {
            // The handle is read only once, here. It is zero if the window has no HWND yet.
            Handle = new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; }
    }
}
