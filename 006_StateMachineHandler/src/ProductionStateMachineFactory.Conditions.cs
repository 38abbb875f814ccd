using WorkflowActivities.Storage;

internal partial class ProductionStateMachineFactory
{
    /// <summary>
    /// The label takes the specific data the person enters for each device when the data log
    /// takes it.
    /// </summary>
    protected static bool SpecificLabelDataRequired(WorkflowStorage workflowStorage) => workflowStorage.DataLoggingSpecificData;
}
