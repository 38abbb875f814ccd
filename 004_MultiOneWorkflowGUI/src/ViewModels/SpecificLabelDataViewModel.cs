using MultiOneWorkflowGUI.Services.Views;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// View model for a specific label data view.
    /// </summary>
    public class SpecificLabelDataViewModel : GenericViewModel
    {
        /// <summary>
        /// A neutral type plays no sound and hides the feedback area.
        /// </summary>
        public SpecificLabelDataViewModel(WorkflowStorage storage)
            : base(storage, ViewFeedbackType.Neutral, string.Empty, System.Windows.Visibility.Hidden)
        {
        }

        /// <summary>
        /// Gets or sets the first value for the specific label data.
        /// </summary>
        public string Value1
        {
            // Writes go straight to storage, so later workflow steps see them at once.
            get => Storage.SpecificLabelDataValue1;
            set => Storage.SpecificLabelDataValue1 = value;
        }

        /// <summary>
        /// Gets or sets the second value for the specific label data.
        /// </summary>
        public string Value2
        {
            get => Storage.SpecificLabelDataValue2;
            set => Storage.SpecificLabelDataValue2 = value;
        }
    }
}
