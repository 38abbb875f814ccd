/*
 * Builds the Express start workflow as a looping state machine that programs one device after
 * another, with every activity sharing the same MultiOneExpressStorage and waitForUserInput. After
 * PrepareSystem, which retries into itself, and waiting for a device, it opens NFC communication
 * and identifies the device. It then prepares the features to write, including AOC and minimum dim
 * level, handles OEM write protection, raises the access level, records traceability, writes and
 * verifies feature data, resets the access level and closes communication. Next it generates a
 * label, selects and validates a printer, prints, and goes back to waiting for the next device.
 * Any cancel or failure goes to FailStop, the only final and shutdown state.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Security.Activity;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class StartActionStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_START = "WaitForDeviceToStart";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string INITIALIZE_FEATURES_TO_WRITE = "InitializeFeaturesToWrite";
        protected const string CREATE_AOC_FEATURE = "CreateAocFeature";
        protected const string CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE = "CreateMinDimLevel1ToTenVFeature";
        protected const string HANDLE_OWP = "HandleOemWriteProtection";
        protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
        protected const string TRACEABILITY = "Traceability";
        protected const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
        protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
        protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
        protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string DONE_AND_WAIT_FOR_DEVICE_TO_START = "DoneAndWaitForDeviceToStart";
        protected const string STOP = "Stop";
        protected const string GENERATE_LABEL_IMAGE = "GenerateLabelImage";
        protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
        protected const string PRINTING = "Printing";
        protected const string SELECT_DEFAULT_PRINTER = "SelectDefaultPrinter";

        /// <summary>
        /// Evaluates to "FailStop", the name of MultiOneExpressActivityId.FailStop; it is
        /// recomputed on each access but always yields the same string.
        /// </summary>
        private static string FAIL_STOP => nameof(MultiOneExpressActivityId.FailStop);

        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine(); //Create the state machine here

            // Puts the storage into the Execution step with an empty GUI message before any
            // transition is registered; the step is stored as its enum name string.
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.Execution), string.Empty);

            stateMachine.StartActivityId = PREPARE_SYSTEM; //Set the starting activity Id here

            // OnRetry points at this same id, so a retry reruns preparation; success moves on to
            // waiting for a device.
            stateMachine.AddTransition(PREPARE_SYSTEM,
                new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = WAIT_FOR_DEVICE_TO_START,
                    OnFailure = FAIL_STOP,
                    OnRetry = PREPARE_SYSTEM
                });

            // The loop returns to this state after each finished device, and a cancel or failure
            // here is one way out of that loop.
            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_START,
                new Transition(new WaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = INITIALIZE_COMMUNICATION,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
                new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = IDENTIFY_DEVICE,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // Identification is the only activity given ignoreWarnings, along with the profile
            // shared by Basic and Express.
            stateMachine.AddTransition(IDENTIFY_DEVICE,
                new Transition(new IdentifyDeviceActivity(workflowStorage,
                    waitForUserInput,
                    ignoreWarnings,
                    ApplicationProfile.MultiOneBasicOrExpress))
                {
                    OnSuccess = INITIALIZE_FEATURES_TO_WRITE,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(INITIALIZE_FEATURES_TO_WRITE,
                new Transition(new InitializeFeaturesToWriteActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CREATE_AOC_FEATURE,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP,
                });

            // AOC and minimum dim level features are created after the feature set is initialized
            // and before OEM write protection is handled.
            stateMachine.AddTransition(CREATE_AOC_FEATURE,
                new Transition(new CreateAocFeatureActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE,
                new Transition(new CreateMinDimLevel1To10VFeatureActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = HANDLE_OWP,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(HANDLE_OWP,
                new Transition(new HandleOwpSimplifiedWorkflowActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SET_ACCESS_LEVEL,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // A cancel or failure between this step and ResetAccessLevel goes straight to
            // FailStop, so on that path the access level is not reset by this machine.
            stateMachine.AddTransition(SET_ACCESS_LEVEL,
                new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = TRACEABILITY,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // Traceability runs after the access level is raised and before the write flags are
            // set.
            stateMachine.AddTransition(TRACEABILITY,
                new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SET_FEATURE_WRITE_FLAGS,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS,
                new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = WRITE_FEATURE_DATA,
                    OnFailure = FAIL_STOP,
                    OnCancel = FAIL_STOP,
                });

            // Data is written only after the write flags are set, and verification follows
            // directly.
            stateMachine.AddTransition(WRITE_FEATURE_DATA,
                new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = VERIFY_FEATURE_DATA,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP,
                });

            stateMachine.AddTransition(VERIFY_FEATURE_DATA,
                new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = RESET_ACCESS_LEVEL,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(RESET_ACCESS_LEVEL,
                new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // The NFC link is closed before any label or printing step runs.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = GENERATE_LABEL_IMAGE,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // Success goes to SelectDefaultPrinter, not to the validation state registered next;
            // transitions are looked up by id, so the order of the AddTransition calls is not the
            // execution order.
            stateMachine.AddTransition(GENERATE_LABEL_IMAGE,
                new Transition(new ExpressGenerateLabelImageActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SELECT_DEFAULT_PRINTER,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // OnRetry returns to SelectDefaultPrinter, so a rejected printer leads to a fresh
            // selection followed by another validation; nothing here limits how often that pair
            // repeats.
            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = PRINTING,
                    OnCancel = FAIL_STOP,
                    OnRetry = SELECT_DEFAULT_PRINTER,
                    OnFailure = FAIL_STOP
                });

            stateMachine.AddTransition(PRINTING,
                new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = DONE_AND_WAIT_FOR_DEVICE_TO_START,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // This state is reached both from GenerateLabelImage and from a validation retry.
            stateMachine.AddTransition(SELECT_DEFAULT_PRINTER,
                new Transition(new SelectDefaultPrinterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // Success goes back to WaitForDeviceToStart and closes the cycle, so a run that never
            // cancels or fails never reaches the final state.
            stateMachine.AddTransition(DONE_AND_WAIT_FOR_DEVICE_TO_START,
                new Transition(new DoneAndWaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = WAIT_FOR_DEVICE_TO_START,
                    OnCancel = FAIL_STOP,
                    OnFailure = FAIL_STOP
                });

            // FailStop is registered without any outgoing ids and uses the Basic stop activity,
            // even though its id comes from the Express enum.
            stateMachine.AddTransition(FAIL_STOP,
                new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput))); //The final state has no transition

            // FailStop serves as both the shutdown id and the only final id.
            stateMachine.ShutdownActivityId = FAIL_STOP; //Set the ended activity Id here
            stateMachine.FinalActivitiesIds = new List<string>
            {
                FAIL_STOP
            }; //Set the final activities Ids list here

            return stateMachine;
        }

        /// <summary>
        /// Makes no changes, so the built machine is left as it is.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
