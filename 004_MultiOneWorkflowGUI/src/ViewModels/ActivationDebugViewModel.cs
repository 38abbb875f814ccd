using System;
using System.Windows.Input;
using MultiOneWorkflowGUI.Privileges;
using PrivilegesWrapper;
using WpfUtility.Commands;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// View model for the activation debug view.
    /// </summary>
    public class ActivationDebugViewModel
    {
        /// <summary>
        /// Collects every operation on every feature and activates them together on OK.
        /// </summary>
        private readonly DebugLicenseController _debugLicense;
        private bool _allPrivilegesChecked;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationDebugViewModel" /> class.
        /// </summary>
        /// <param name="privileges">The privileges which the application has.</param>
        internal ActivationDebugViewModel(IPrivilegesAdapter privileges)
        {
            // Built once per view model, so repeated OK presses add to the same controller.
            _debugLicense = new DebugLicenseController();

            // Starts true so that the loop reports true only if every pair is allowed.
            bool privilegesEnabled = true;
            foreach (var feature in Enum.GetValues(typeof(Feature)))
            {
                foreach (var operation in Enum.GetValues(typeof(FeatureOperation)))
                {
                    // Any single disallowed feature and operation pair makes the whole result
                    // false.
                    privilegesEnabled &= privileges.OperationAllowedOnFeature(
                        (Feature)feature, (FeatureOperation)operation);
                }
            }

            _allPrivilegesChecked = privilegesEnabled;
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not all privileges is enabled.
        /// </summary>
        public bool AllPrivilegesEnabled
        {
            get => _allPrivilegesChecked;
            set => _allPrivilegesChecked = value;
        }

        /// <summary>
        /// Gets the command for the OK button.
        /// </summary>
        public ICommand OkCommand => new RelayCommand(parameter => Ok());

        private void Ok()
        {
            // When unchecked, OK does nothing and no licence is activated.
            if (AllPrivilegesEnabled)
            {
                foreach (Feature feature in Enum.GetValues(typeof(Feature)))
                {
                    foreach (FeatureOperation operation in Enum.GetValues(typeof(FeatureOperation)))
                    {
                        // Registers every feature and operation pair before activation, so the
                        // order of these steps matters.
                        _debugLicense.AddOperationOnFeature(operation, feature);
                    }
                }

                _debugLicense.Activate();
            }
        }
    }
}
