/*
 * Builds a single-pass read workflow as a state machine whose states are string ids, each bound to
 * one activity that works on the same MultiOneBasicStorage. PrepareSystem retries into itself. On
 * success, control moves through waiting for a device, opening NFC communication, identifying the
 * device, reading its properties and its AOC value, and closing communication. Every failure or
 * cancel leads to FailStop, and so does a successful close, which makes FailStop the single
 * shutdown and final state. Before returning, the method also writes the step message and the AOC
 * read flag into the storage.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Utility;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    public class ReadActionStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_READ = "WaitForDeviceToRead";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        protected const string READ_AOC_VALUE = "ReadAocValue";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string STOP = "Stop";

        /// <summary>
        /// Evaluates to "FailStop", the enum member's name, so this id matches
        /// MultiOneBasicActivityId.FailStop.
        /// </summary>
        private static string FAIL_STOP => nameof(MultiOneBasicActivityId.FailStop);

        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine(); //Create the state machine here

            stateMachine.StartActivityId = PREPARE_SYSTEM; //Set the starting activity Id here

            stateMachine.AddTransition(PREPARE_SYSTEM,
                new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnRetry = PREPARE_SYSTEM,
                    OnSuccess = WAIT_FOR_DEVICE_TO_READ,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_READ,
                new Transition(new WaitForDeviceToReadActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = INITIALIZE_COMMUNICATION,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // This activity and every one after it receive
            // workflowStorage.IsConfiguratorApplication as their second argument, where the first
            // two activities receive waitForUserInput.
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
                new Transition(new InitializeNfcCommunicationActivity(workflowStorage, workflowStorage.IsConfiguratorApplication))
                {
                    OnSuccess = IDENTIFY_DEVICE,
                    OnFailure = FAIL_STOP
                });

            // ignoreWarnings is passed to this activity only, together with the profile shared by
            // Basic and Express.
            stateMachine.AddTransition(IDENTIFY_DEVICE,
                new Transition(new IdentifyDeviceActivity(workflowStorage,
                    workflowStorage.IsConfiguratorApplication,
                    ignoreWarnings,
                    ApplicationProfile.MultiOneBasicOrExpress))
                {
                    OnSuccess = GET_DEVICE_PROPERTIES,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(GET_DEVICE_PROPERTIES,
                new Transition(new GetDevicePropertiesActivity(workflowStorage, workflowStorage.IsConfiguratorApplication))
                {
                    OnSuccess = READ_AOC_VALUE,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(READ_AOC_VALUE,
                new Transition(new ReadAocValueActivity(workflowStorage, workflowStorage.IsConfiguratorApplication))
                {
                    OnSuccess= FINALIZE_COMMUNICATION,
                    OnFailure = FAIL_STOP
                });

            // Success and failure both lead to FailStop, so a completed read and an aborted one
            // end in the same state.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new BasicReadFinalizeNfcCommunicationActivity(workflowStorage, workflowStorage.IsConfiguratorApplication))
                {
                    OnSuccess = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // FailStop's success points back to FailStop itself, so the machine stays in its final
            // state.
            stateMachine.AddTransition(FAIL_STOP,
                new Transition(new MultiOneBasicStopActivity(workflowStorage, workflowStorage.IsConfiguratorApplication))
                {
                    OnSuccess = FAIL_STOP
                });

            stateMachine.ShutdownActivityId = FAIL_STOP; //Set the ended activity Id here
            stateMachine.FinalActivitiesIds = new List<string>
            {
                FAIL_STOP
            }; //Set the final activities Ids list here
            
            // Marks the storage as being in the Execution step with an empty GUI message; the step
            // is stored as its enum name string, not as the enum value.
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.Execution), string.Empty);
            // The AOC value is flagged for reading only when running as the configurator
            // application.
            workflowStorage.ReadAocValue = workflowStorage.IsConfiguratorApplication;

            return stateMachine;
        }

        /// <summary>
        /// Makes no changes, so the machine stays exactly as GetStateMachine built it.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput)
        { }
    }
}
