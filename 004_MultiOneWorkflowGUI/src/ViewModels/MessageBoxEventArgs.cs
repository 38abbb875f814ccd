/*
 * Carries the title, text, buttons and optional result callback of a message box request; the
 * values are set once in the constructor.
 */
using System;
using System.Windows.Forms;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// Arguments for the MessageBox event
    /// </summary>
    public class MessageBoxEventArgs : EventArgs
    {
        public delegate void HandleResult(DialogResult result);

        /// <summary>
        /// method defaults to null, so check HandleResultDelegate before calling it; button
        /// defaults to a single OK button.
        /// </summary>
        public MessageBoxEventArgs(string title, string msg, HandleResult method = null, MessageBoxButtons button = MessageBoxButtons.OK)
        {
            Title = title;
            Message = msg;
            HandleResultDelegate = method;
            Buttons = button;
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public HandleResult HandleResultDelegate { get; private set; }

        public MessageBoxButtons Buttons { get; private set; }
    }
}
