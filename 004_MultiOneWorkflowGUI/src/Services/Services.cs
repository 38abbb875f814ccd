using System;
using System.Windows.Forms;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.Services
{
    /// <summary>
    /// Lets the person pick a file.
    /// </summary>
    public interface IFileSystemService
    {
        /// <summary>
        /// The file picked, or null when the person cancels.
        /// </summary>
        string OpenFile(string filter);
    }

    public class FileSystemService : IFileSystemService
    {
        public string OpenFile(string filter)
        {
            using (var dialog = new OpenFileDialog { Filter = filter })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }

    /// <summary>
    /// Puts the protocol of the connection settings in use, so the status bar shows its
    /// interface.
    /// </summary>
    public class ProtocolSelectionService
    {
        public void SetSelectedProtocol(WorkflowStorage storage)
        {
            if (storage.CommunicationManager != null && storage.CommunicationType != CommLayerInterface.CommType.CommTypeNoCommunication)
            {
                storage.CommunicationManager.Connect(storage.CommunicationType);
            }
        }
    }

    /// <summary>
    /// The text a barcode scanner typed, up to its return.
    /// </summary>
    public class BarcodeScannedEventArgs : EventArgs
    {
        public BarcodeScannedEventArgs(string result)
        {
            Result = result;
        }

        public string Result { get; private set; }
    }
}
