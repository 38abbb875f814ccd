/*
 * Base window that turns a message-box request into a modal ZentevikMessageBox owned by this
 * window and passes the chosen result back through the request's callback.
 */
using System.Windows;
using ZentevikWidgets;
using  MultiOneWorkflowGUI.ViewModels;

namespace MultiOneWorkflowGUI.Views
{
    public class BaseView : Window
    {
        public BaseView() : base()
        {
        }

        public void ShowMessageBox(object sender, MessageBoxEventArgs e)
        {
            var dialogResult = ZentevikMessageBox.Show(new WindowWrapper(this), e.Message, e.Title, e.Buttons);
            // The callback is optional; without one the result is discarded.
            e.HandleResultDelegate?.Invoke(dialogResult);
        }
    }
}
