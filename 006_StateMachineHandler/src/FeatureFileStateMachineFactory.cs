/*
 * Builds a three-state machine that prepares the system, lets the user pick a file and then stops.
 * PrepareSystem goes to SelectFeatureFile on success and to STOP on failure. The file step keeps
 * re-entering itself until it succeeds.
 */
using System.Collections.Generic;
using ActivitiesExecutor;
using FeaturesHandler.Activity;
using StateMachineHandler;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

internal class FeatureFileStateMachineFactory : IAbstractStateMachineFactory
{
    private const string PREPARE_SYSTEM = "PrepareSystem";
    private const string SELECT_FEATURE_FILE = "SelectFeatureFile";
    private const string STOP = "STOP";

    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SELECT_FEATURE_FILE,
            OnFailure = STOP,
        });

        // Failure and cancel both re-enter this same state, so the only way out of it is a
        // success, which leads to STOP.
        stateMachine.AddTransition(SELECT_FEATURE_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = STOP,
            OnFailure = SELECT_FEATURE_FILE,
            OnCancel = SELECT_FEATURE_FILE
        });

        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

        stateMachine.StartActivityId = PREPARE_SYSTEM;
        // End the state machine with the activity defined in the FinalActivitiesIds property
        stateMachine.FinalActivitiesIds = new List<string> { STOP };
        stateMachine.ShutdownActivityId = STOP;
        return stateMachine;
    }

    /// <summary>
    /// Left empty, so this machine stays exactly as GetStateMachine built it.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
    }
}
