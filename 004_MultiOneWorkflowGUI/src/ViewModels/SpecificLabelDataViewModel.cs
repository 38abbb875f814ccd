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
        /// Both values are read from and written to storage directly, so nothing is held here.
        /// </summary>
        private readonly WorkflowStorage _storage;

        /// <summary>
        /// A neutral type plays no sound and hides the feedback area.
        /// </summary>
        public SpecificLabelDataViewModel(WorkflowStorage storage)
            : base(storage, ViewFeedbackType.Neutral, string.Empty, System.Windows.Visibility.Hidden)
        {
            _storage = storage;
        }

        /// <summary>
        /// Gets or sets the first value for the specific label data.
        /// </summary>
        public string Value1
        {
            // Writes go straight to storage, so later workflow steps see them at once.
            get => _storage.SpecificLabelDataValue1;
            set => _storage.SpecificLabelDataValue1 = value;
        }

        /// <summary>
        /// Gets or sets the second value for the specific label data.
        /// </summary>
        public string Value2
        {
            get => _storage.SpecificLabelDataValue2;
            set => _storage.SpecificLabelDataValue2 = value;
        }
    }
}
