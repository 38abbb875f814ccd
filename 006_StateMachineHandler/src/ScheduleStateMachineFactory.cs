/*
 * Builds the state machine for a run driven by a schedule file: PrepareSystem,
 * InitializeCommunication, Traceability, LoadSchedule, CheckSchedule, ExecuteSchedule,
 * FinalizeCommunication, then Stop. Every step that sets OnFailure sends it to Stop. Steps are
 * linked by string ids, so the order of the AddTransition calls does not set the run order.
 * ModifyStateMachine takes a machine from GetStateMachine and, when the configuration asks for it,
 * inserts a DaliFactoryNew step after InitializeCommunication.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using Scheduler.Activity;
using StateMachineHandler;
using System.Collections.Generic;
using Traceability.Activity;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

internal class ScheduleStateMachineFactory : IAbstractStateMachineFactory
{
    private const string PREPARE_SYSTEM = "PrepareSystem";
    private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
    private const string TRACEABILITY = "Traceability";
    private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    private const string STOP = "Stop";
    private const string EXECUTE_SCHEDULE = "ExecuteSchedule";
    /// <summary>
    /// Used only by ModifyStateMachine; GetStateMachine registers no step under this id.
    /// </summary>
    private const string DALI_FACTORY_NEW = "DaliFactoryNew";
    private const string LOAD_SCHEDULE = "LoadSchedule";
    private const string CHECK_SCHEDULE = "CheckSchedule";

    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        stateMachine.StartActivityId = PREPARE_SYSTEM;

        stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(
            new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
                OnFailure = STOP
            });

        stateMachine.AddTransition(LOAD_SCHEDULE, new Transition(
            new LoadScheduleFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_SCHEDULE,
                OnFailure = STOP
            });

        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(
            new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION,
                OnFailure = STOP
            });

        stateMachine.AddTransition(TRACEABILITY, new Transition(
            new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = LOAD_SCHEDULE,
                OnFailure = STOP
            });

        // Stop has no successors and is the single entry in FinalActivitiesIds.
        stateMachine.AddTransition(STOP, new Transition(
            new StopActivity(workflowStorage, waitForUserInput)));

        stateMachine.AddTransition(EXECUTE_SCHEDULE, new Transition(
            new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = STOP
            });

        stateMachine.AddTransition(CHECK_SCHEDULE, new Transition(
            new CheckSchedulerActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = EXECUTE_SCHEDULE,
                OnFailure = STOP
            });

        stateMachine.FinalActivitiesIds = new List<string> { STOP };

        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(
            new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP
            });

        return stateMachine;
    }

    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // The step is added only when the workflow configuration's DaliFactoryNew flag is set;
        // otherwise the machine keeps the sequence it was built with.
        if (workflowStorage.WorkflowConfiguration.DaliFactoryNew)
        {
            // The new step continues at LoadSchedule, which is also Traceability's successor, so
            // the rest of the schedule chain stays the same.
            stateMachine.AddTransition(DALI_FACTORY_NEW, new Transition(
                new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = LOAD_SCHEDULE,
                OnFailure = STOP
            });

            // Redirecting InitializeCommunication's success skips Traceability: with the flag set,
            // the run goes PrepareSystem, InitializeCommunication, DaliFactoryNew, LoadSchedule,
            // CheckSchedule and onward. The InitializeCommunication transition from
            // GetStateMachine must already exist.
            stateMachine.ModifyTransition(INITIALIZE_COMMUNICATION, TransitionType.OnSuccess, DALI_FACTORY_NEW);
        }
    }
}
