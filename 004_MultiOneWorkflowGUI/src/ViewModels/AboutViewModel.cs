using System;
using CommLayerInterface;
using Languages.Resources;
using MultiOneWorkflowGUI.Models;
using Utility;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// View model for an AboutView.
    /// </summary>
    public class AboutViewModel : ViewModel
    {
        /// <summary>
        /// Read only for the version shown; the hardware values come from the communication
        /// handler.
        /// </summary>
        private readonly ApplicationInformation _model;
        /// <summary>
        /// Queried on every property read, so each getter talks to the connected hardware.
        /// </summary>
        private readonly ICommHandler _commHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="commHandler">Communication handler with hardware.</param>
        public AboutViewModel(ApplicationInformation model, ICommHandler commHandler)
        {
            _model = model;
            _commHandler = commHandler;
        }

        /// <summary>
        /// Gets a value representing the version of MultiOneWorkflow.
        /// </summary>
        public string VersionValue => _model.Version;

        /// <summary>
        /// Gets a value representing the name of the hardware.
        /// </summary>
        public string HardwareNameValue => _commHandler.GetApplication();

        /// <summary>
        /// Gets a value representing the unique id of the hardware.
        /// </summary>
        public string HardwareUniqueIdValue
        {
            // Every read asks the handler again; nothing is cached between bindings.
            get
            {
                string uniqueId = _commHandler.GetApplicationUniqueId();

                // A null id is turned into an empty string so the binding shows a blank field.
                if (string.IsNullOrEmpty(uniqueId))
                {
                    uniqueId = string.Empty;
                }

                return uniqueId;
            }
        }

        /// <summary>
        /// Gets the hardware version of the MultiOne the application is currently connected to.
        /// </summary>
        public string HardwareVersionValue => _commHandler.GetHardwareVersion().ToString();

        /// <summary>
        /// Gets a value representing the version of the firmware running
        /// on the MultiOne the application is currently connected to.
        /// </summary>
        public string FirmwareVersionValue =>
            _commHandler.GetVersion() ?? WorkflowStrings.AboutViewModel_ErrorGettingVersionNumber;

        /// <summary>
        /// Gets a value representing the version of the OS the
        /// application is currently running on.
        /// </summary>
        public string OperatingSystemValue => SystemInfo.OperatingSystemName;

        /// <summary>
        /// Gets a value representing the hostname of the computer the
        /// application is currently running on.
        /// </summary>
        public string ComputerNameValue => SystemInfo.ComputerName;

        /// <summary>
        /// Gets the path of the executing assembly.
        /// </summary>
        public string AssemblyLocationValue => AssemblyInfo.GetAssemblyLocation();

        /// <summary>
        /// Gets a value representing whether the user is running as administrator.
        /// </summary>
        public string RunningAsAdministratorValue => SystemInfo.RunningAsAdministrator
                                                         ? WorkflowStrings.Generic_Yes
                                                         : WorkflowStrings.Generic_No;

        /// <summary>
        /// Gets information about the locale settings used in the application.
        /// </summary>
        public string CultureInfoValue => SystemInfo.CultureInfoSummary;
    }
}
