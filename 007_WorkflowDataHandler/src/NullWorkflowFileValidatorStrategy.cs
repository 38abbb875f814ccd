/*
 * Always marks the configuration invalid with the invalid-protocol message, from either entry
 * point, and changes none of the workflow flags.
 */
using Languages.Resources;

namespace WorkflowDataHandler
{
    /// <summary>
    /// NOP Strategy if no protocol selected
    /// </summary>
    public class NullWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            workflowConfiguration.IsValid = false;
            workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_InvalidProtocolProvided);
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            ValidateWorkflowFile(workflowConfiguration);

            // This sets the same state again after the call, so the outcome does not depend on
            // what ValidateWorkflowFile does.
            workflowConfiguration.IsValid = false;
            workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_InvalidProtocolProvided);
        }
    }
}
