/*
 * Builds the preparation workflow: prepare the system, then choose an action, then end at one of
 * two stop states. PrepareSystem goes to ChooseAction on success and FailStop on failure, and it
 * reruns itself on a retry outcome. ChooseAction goes to Stop on success and FailStop on failure.
 * Success and failure therefore end in different stop activities, and all of them share one
 * storage object and wait flag.
 */
using ActivitiesInterface;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class PreparationStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string CHOOSE_ACTION = "ChooseAction";
        protected const string FAIL_STOP = "FailStop";
        protected const string STOP = "Stop";

        public ActivitiesExecutor.StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage,
            bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new ActivitiesExecutor.StateMachine();

            // Shutdown targets the generic Stop activity, not FailStop, even though a failed run
            // ends at FailStop.
            stateMachine.ShutdownActivityId = STOP;
            stateMachine.AddTransition(FAIL_STOP, new ActivitiesExecutor.Transition(
                new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));
            stateMachine.AddTransition(STOP, new ActivitiesExecutor.Transition(
                new StopActivity(workflowStorage, waitForUserInput)));
            // ChooseAction is reached only after a successful PrepareSystem; its success is the
            // only route to Stop other than shutdown.
            stateMachine.AddTransition(CHOOSE_ACTION, new ActivitiesExecutor.Transition(
                new ChooseActionActivity(workflowStorage, waitForUserInput))
                { OnSuccess = STOP, OnFailure = FAIL_STOP });

            stateMachine.StartActivityId = PREPARE_SYSTEM;
            // OnRetry points back to PrepareSystem itself, and this transition sets no retry
            // count, so repeated retry outcomes keep rerunning preparation.
            stateMachine.AddTransition(PREPARE_SYSTEM, new ActivitiesExecutor.Transition(
                new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
                { OnSuccess = CHOOSE_ACTION, OnFailure = FAIL_STOP, OnRetry = PREPARE_SYSTEM });

            // FailStop has no transitions, so it is final as well as Stop.
            stateMachine.FinalActivitiesIds = new System.Collections.Generic.List<string>() { STOP, FAIL_STOP };

            return stateMachine;
        }

        public void ModifyStateMachine(ActivitiesExecutor.StateMachine stateMachine,
            MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
