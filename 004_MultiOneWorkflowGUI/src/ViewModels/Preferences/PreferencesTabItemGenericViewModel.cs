using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.ViewModels.Preferences
{
    /// <summary>
    /// A tab of the preferences: it keeps its edits until they are stored in the storage and the
    /// settings, and tells whether they need the program to restart.
    /// </summary>
    public abstract class PreferencesTabItemGenericViewModel : ViewModel
    {
        protected PreferencesTabItemGenericViewModel(WorkflowStorage storage) : base(storage)
        {
        }

        public virtual bool RestartRequired => false;

        internal abstract void StorePreferences();
    }
}
