/*
 * Applies the selected protocol to storage on construction, but only when the workflow is at the
 * PrepareSystem step.
 */
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace MultiOneWorkflowGUI.ViewModels
{
    public class PrepareSystemViewModel : ViewModel
    {
        #region Constructors

        public PrepareSystemViewModel(WorkflowStorage storage) : base(storage)
        {
            if (storage.CurrentStep == Step.PrepareSystem)
            {
                new Services.ProtocolSelectionService().SetSelectedProtocol(storage);
            }           
        }
        #endregion
    }
}
