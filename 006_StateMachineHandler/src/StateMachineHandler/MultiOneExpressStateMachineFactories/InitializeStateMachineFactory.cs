/*
 * Builds a three-state workflow that selects a default printer, validates it and ends at Stop.
 * Selection starts the run; on success it moves to validation, and on failure it goes straight to
 * Stop. Every activity gets the same storage object and waitForUserInput flag.
 */
using ActivitiesInterface;
using DeviceLayer;
using System.Collections.Generic;
using WorkflowActivities;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class InitializeStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        private const string SELECT_DEFAULT_PRINTER = "SelectDefaultPrinter";
        private const string VALIDATE_DIRECT_PRINTER = "ValidateDirectPrinter";
        private const string STOP = "Stop";

        public ActivitiesExecutor.StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage,
            bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new ActivitiesExecutor.StateMachine();

            // Stop is both the shutdown target and the only final state, so every path, including
            // shutdown, ends in the same stop activity.
            stateMachine.ShutdownActivityId = STOP;
            stateMachine.AddTransition(STOP, new ActivitiesExecutor.Transition(
                new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));
            // Validation ends at Stop on both success and failure, but a retry outcome loops back
            // to SelectDefaultPrinter so selection and validation run again.
            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER, new ActivitiesExecutor.Transition(
                new WorkflowActivities.ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
                { OnSuccess = STOP, OnFailure = STOP, OnRetry = SELECT_DEFAULT_PRINTER });

            stateMachine.StartActivityId = SELECT_DEFAULT_PRINTER;
            stateMachine.AddTransition(SELECT_DEFAULT_PRINTER, new ActivitiesExecutor.Transition(
                new WorkflowActivities.SelectDefaultPrinterActivity(workflowStorage, waitForUserInput))
                { OnSuccess = VALIDATE_DIRECT_PRINTER, OnFailure = STOP });

            // Stop has no outgoing transitions, so listing it here is what marks the run as
            // finished.
            stateMachine.FinalActivitiesIds = new List<string>() { STOP };

            return stateMachine;
        }

        public void ModifyStateMachine(ActivitiesExecutor.StateMachine stateMachine,
            MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
