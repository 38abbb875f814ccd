using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    /// <summary>
    /// Builds the opening flow: prepare the system, then let the user choose an action.
    /// </summary>
    public class PreparationStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = nameof(MultiOneBasicActivityId.PrepareSystem);
        protected const string CHOOSE_ACTION = "ChooseAction";
        protected const string FAIL_STOP = nameof(MultiOneBasicActivityId.FailStop);
        /// <summary>
        /// The normal end of this flow is STOP, kept apart from FAIL_STOP so a choice made by the
        /// user is not reported as a failure.
        /// </summary>
        protected const string STOP = "Stop";

        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine(); //Create the state machine here

            stateMachine.StartActivityId = PREPARE_SYSTEM; //Set the starting activity Id here

            // A retry from preparation reruns preparation itself.
            stateMachine.AddTransition(PREPARE_SYSTEM,
                new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnRetry = PREPARE_SYSTEM,
                    OnSuccess = CHOOSE_ACTION,
                    OnFailure = FAIL_STOP
                });

            // No OnCancel is set, so this transition defines only the success and failure paths.
            stateMachine.AddTransition(CHOOSE_ACTION,
                new Transition(new ChooseActionActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(FAIL_STOP,
                new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput))); //The final state has not transition

            stateMachine.AddTransition(STOP,
                new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            // STOP is the shutdown state; FAIL_STOP, which has no transition, is final as well.
            stateMachine.ShutdownActivityId = STOP; //Set the ended activity Id here
            stateMachine.FinalActivitiesIds = new List<string>
            {
                STOP,
                FAIL_STOP
            }; //Set the final activities Ids list here

            return stateMachine;
        }

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput)
        { }
    }
}
