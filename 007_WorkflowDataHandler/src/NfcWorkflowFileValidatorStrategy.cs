using Languages.Resources;
using System.IO;

namespace WorkflowDataHandler
{
    /// <summary>
    /// Validate the workflow settings for the NFC protocol
    /// </summary>
    public class NfcWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        /// <summary>
        /// Reset the validation state of the workflow
        /// </summary>
        /// <param name="workflowConfiguration">Workflow to validate</param>
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            // Only resets state; the NFC checks and forced settings are applied in
            // ValidateWorkflowFileForProtocol.
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Validate the workflow file for the current protocol
        /// </summary>
        /// <param name="workflowConfiguration">Workflow for the selected protocol</param>
        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            ValidateWorkflowFile(workflowConfiguration);

            if (workflowConfiguration.EcoFactoryLinkEnabled)
            {
                // The output folder must already exist; it is never created here. A null or empty
                // path also counts as missing.
                if (!Directory.Exists(workflowConfiguration.EcoFactoryLinkOutputLocation))
                {
                    workflowConfiguration.IsValid = false;
                    // The message template takes the offending path as its single format argument.
                    workflowConfiguration.ErrorMessage = string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist), workflowConfiguration.EcoFactoryLinkOutputLocation);
                }
            }

            // NFC handles one device at a time, so these options are forced whatever the file
            // says. They are applied even when validation failed, and after the checks, so the
            // DALI conflict rules are never evaluated against them.
            workflowConfiguration.WriteAndVerify = true;
            workflowConfiguration.IdentifyAlways = true;
            workflowConfiguration.MultipleDeviceConfiguring = false;
            workflowConfiguration.CommissionAll = false;
            workflowConfiguration.DaliFactoryNew = false;
            workflowConfiguration.CheckDevicePresent = false;
        }
    }
}
