namespace WorkflowDataHandler
{
    /// <summary>
    /// Checks a workflow configuration and records the verdict in its IsValid and ErrorMessage.
    /// </summary>
    public interface IWorkflowFileValidator
    {
        void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration);

        void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration);
    }
}
