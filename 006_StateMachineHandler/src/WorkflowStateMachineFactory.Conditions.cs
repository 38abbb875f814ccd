using WorkflowActivities.Storage;

partial class WorkflowStateMachineFactory
{
    /// <summary>
    /// The person enters specific data for each device when the data log takes it.
    /// </summary>
    protected static bool ConfigurationActivityRequired(WorkflowStorage workflowStorage) => workflowStorage.DataLoggingSpecificData;
}
