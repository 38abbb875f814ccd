using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
        private string _selectedLanguage;

        public GeneralPreferencesViewModel(WorkflowStorage storage) : base(storage)
        {
            DisplayFeatures = Storage.DisplayFeatures;
            _selectedLanguage = WorkflowSettingsManager.Settings.SelectedLanguage;
        }

        public bool DisplayFeatures { get; set; }

        /// <summary>
        /// The culture names to choose from; the empty name is the system's language.
        /// </summary>
        public IEnumerable<string> Languages =>
            new[] { string.Empty }.Concat(new[] { "en-US", "de-DE", "fr-FR", "nl-NL" }.Where(name => CultureInfo.GetCultures(CultureTypes.SpecificCultures).Any(culture => culture.Name == name)));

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

        public override bool RestartRequired => _selectedLanguage != WorkflowSettingsManager.Settings.SelectedLanguage;

        internal override void StorePreferences()
        {
            Storage.DisplayFeatures = DisplayFeatures;
            WorkflowSettingsManager.Settings.DisplayFeatures = DisplayFeatures;
            WorkflowSettingsManager.Settings.SelectedLanguage = _selectedLanguage;
        }
    }
}
