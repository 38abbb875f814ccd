using ActivitiesExecutor;
using WorkflowActivities.Storage;

namespace StateMachineHandler
{
    /// <summary>
    /// Builds the state machine of one workflow, then adds or removes the steps the storage's
    /// settings ask for.
    /// </summary>
    public interface IAbstractStateMachineFactory
    {
        StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings);

        void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput);
    }
}
