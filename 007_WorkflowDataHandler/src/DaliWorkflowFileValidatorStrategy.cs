/*
 * Checks a DALI workflow configuration for flag combinations that cannot be used together and
 * marks it invalid with an error-numbered message. The three checks run in order after a reset to
 * valid. Each failing check overwrites the message, so when several conflicts apply only the last
 * one's text remains. The protocol entry point only delegates and leaves every flag as given.
 */
namespace WorkflowDataHandler
{
    public class DaliWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            // The reset comes first, so a configuration that failed an earlier validation passes
            // cleanly once its conflicts are gone.
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = string.Empty;

            if (!workflowConfiguration.CommissionAll && workflowConfiguration.MultipleDeviceConfiguring && workflowConfiguration.WriteAndVerify)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll);
            }

            // Unlike the first check, this conflict applies whatever CommissionAll is set to.
            if (workflowConfiguration.MultipleDeviceConfiguring && workflowConfiguration.IdentifyAlways)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify);
            }

            if (workflowConfiguration.CommissionAll && workflowConfiguration.DaliFactoryNew)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew);
            }
        }

        /// <summary>
        /// Validate the workflow file for the current protocol
        /// </summary>
        /// <param name="workflowConfiguration">Workflow for the selected protocol</param>
        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            ValidateWorkflowFile(workflowConfiguration);
        }
    }
}
