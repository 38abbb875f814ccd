/*
 * Builds the state machine for an identify-only run: PrepareSystem, InitializeCommunication,
 * Identify, LogDeviceProperties, FinalizeCommunication, then Stop. Each step is a Transition keyed
 * by a string id, and the OnSuccess and OnFailure ids link the steps, so the order of the
 * AddTransition calls is not the run order. Every step that sets OnFailure sends it to Stop, and
 * Stop is the only final id.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayerInterface;
using DevLayer.Activity;
using StateMachineHandler;
using System.Collections.Generic;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

internal class IdentifyOnlyStateMachineFactory : IAbstractStateMachineFactory
{
    /// <summary>
    /// Each id must match exactly between an AddTransition key and the OnSuccess or OnFailure
    /// targets that point to it; a mismatched string links a step to an id that has no transition.
    /// </summary>
    private const string STOP = "Stop";
    private const string IDENTIFY = "Identify";
    private const string PREPARE_SYSTEM = "PrepareSystem";
    private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
    private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";

    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        stateMachine.StartActivityId = PREPARE_SYSTEM;

        stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(
            new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY,
                OnFailure = STOP
            });

        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(
            new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP
            });

        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(
            new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION,
                OnFailure = STOP
            });

        stateMachine.AddTransition(IDENTIFY, new Transition(
            new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.Workflow))
            {
                OnSuccess = LOG_DEVICE_PROPERTIES,
                OnFailure = STOP
            });

        stateMachine.FinalActivitiesIds = new List<string> { STOP};

        // Stop gets no successors and is the single entry in FinalActivitiesIds, which marks where
        // the chain ends.
        stateMachine.AddTransition(STOP, new Transition(
            new StopActivity(workflowStorage, waitForUserInput)));

        // Unlike the other steps, this one is always built with false rather than the caller's
        // waitForUserInput.
        stateMachine.AddTransition(LOG_DEVICE_PROPERTIES, new Transition(
            new LogDevicePropertiesActivity(workflowStorage, false))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = STOP
            });

        return stateMachine;
    }

    /// <summary>
    /// Makes no change, so the machine from GetStateMachine runs as built.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
    }
}
