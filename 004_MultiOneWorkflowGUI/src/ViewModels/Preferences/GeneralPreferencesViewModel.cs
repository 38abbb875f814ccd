using System.Collections.Generic;
using MultiOneWorkflowGUI.Models;
using WorkflowActivities.Storage;

namespace MultiOneWorkflowGUI.ViewModels.Preferences
{
    /// <summary>
    /// The general tab: whether the features written are shown, and the language of the
    /// workflow, which takes effect when the program restarts.
    /// </summary>
    internal class GeneralPreferencesViewModel : PreferencesTabItemGenericViewModel
    {
        private readonly string _openedLanguage;
        private string _selectedLanguage;

        public GeneralPreferencesViewModel(WorkflowStorage storage) : base(storage)
        {
            DisplayFeatures = Storage.DisplayFeatures;
            _selectedLanguage = _openedLanguage = WorkflowSettingsManager.Settings.SelectedLanguage;
        }

        public bool DisplayFeatures { get; set; }

        /// <summary>
        /// The culture names the program holds texts for; the empty name is the system's language.
        /// </summary>
        public IEnumerable<string> Languages => new[] { string.Empty, "en-US" };

        public string SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                _selectedLanguage = value;
                InvokePropertyChanged(nameof(SelectedLanguage));
                InvokePropertyChanged(nameof(RestartRequired));
            }
        }

        /// <summary>
        /// Whether the language differs from the one the tab opened with.
        /// </summary>
        public override bool RestartRequired => _selectedLanguage != _openedLanguage;

        internal override void StorePreferences()
        {
            Storage.DisplayFeatures = DisplayFeatures;
            WorkflowSettingsManager.Settings.DisplayFeatures = DisplayFeatures;
            WorkflowSettingsManager.Settings.SelectedLanguage = _selectedLanguage;
        }
    }
}
