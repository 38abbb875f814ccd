using MultiOneWorkflowGUI.Services.Views;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// View model for an enter batch size view.
    /// </summary>
    public class EnterBatchSizeViewModel : GenericViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnterBatchSizeViewModel" /> class.
        /// </summary>
        /// <param name="workflowStorage">The workflow storage.</param>
        /// <param name="feedbackType">Type of the feedback view to show.</param>
        /// <param name="statusText">The status text to show.</param>
        public EnterBatchSizeViewModel(WorkflowStorage workflowStorage, ViewFeedbackType feedbackType, string statusText)
            : base(workflowStorage, feedbackType, statusText, System.Windows.Visibility.Hidden)
        {
        }

        /// <summary>
        /// Gets or sets the batch size.
        /// </summary>
        public uint BatchSize
        {
            // Range checks are done in the binding rule, because this setter accepts any uint.
            get => Storage.BatchSize;
            set => Storage.BatchSize = value;
        }
    }
}
