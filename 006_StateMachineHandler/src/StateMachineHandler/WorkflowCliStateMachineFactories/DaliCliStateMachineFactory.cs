/*
 * Builds the step graph for a DALI device run. GetStateMachine creates a StateMachine that starts
 * at PrepareSystem and treats Stop as its only final id. It registers transitions that each wrap
 * an activity built with one shared WorkflowStorage and name the next id on success and on
 * failure. Compared with the NFC factory in this document, it uses the generic communication
 * activities, adds an identical-device comparison, and resets the short address and runs a
 * factory-new step after read-back. It has no feature write-flag step, and it serializes
 * view-model data after success-path logging. ModifyStateMachine has an empty body.
 */
using ActivitiesExecutor;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Security.Activity;
using StateMachineHandler;
using System.Collections.Generic;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    /// <summary >
    /// Class to provide a workflowstorage all necessary and to interprete for one specific export method
    /// </summary >
    public class DaliCliStateMachineFactory: IAbstractStateMachineFactory
    {

        /// <summary>
        /// State ids, passed to AddTransition as keys or targets and set as start or final ids; the
        /// string value is what the StateMachine receives. CHECK_IF_DEVICE_MATCHES_FILE holds
        /// "CheckIfFeaturesMatchFile", the same text as in the NFC factory.
        /// </summary>
        private const string PREPARE_SYSTEM = "PrepareSystem";

        private const string OPEN_FILE = "OpenFile";

        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";

        private const string IDENTIFY_DEVICE = "IdentifyDevice";

        private const string CONVERT_FEATURE_DATA = "ConvertFeatureData";

        private const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";

        private const string HANDLE_OWP = "HandleOemWriteProtection";

        private const string SET_ACCESS_LEVEL = "SetAccessLevel";

        private const string TRACEABILITY = "Traceability";

        private const string WRITE_FEATURE_DATA = "WriteFeatureData";

        private const string VERIFY_FEATURE_DATA = "VerifyFeatureData";

        private const string RESET_ACCESS_LEVEL = "ResetAccessLevel";

        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";

        private const string STOP = "Stop";

        /// <summary>
        /// RESET_SHORTADDRESS and DALI_FACTORY_NEW exist only in this factory. They run in that
        /// order after ReadFeatureData and before the access level is reset.
        /// </summary>
        private const string RESET_SHORTADDRESS = "ResetShortAddress";

        private const string DALI_FACTORY_NEW = "DaliFactoryNew";

        private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";

        private const string READ_FEATURE_DATA = "ReadFeatureData";

        /// <summary>
        /// Reached only when DATA_LOGGING succeeds, and it ends at Stop either way.
        /// </summary>
        private const string CTC_SERIALIZE_VIEWMODELS_ACTIVITY = "CityTouchClientSerializeViewModelData";

        private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";

        private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";

        private const string DATA_LOGGING = "DataLogging";

        private const string DATA_LOGGING_FAIL = "DataLoggingFail";

        /// <summary>
        /// Runs between logging the device properties and checking the device against the file; a
        /// failure stops the run.
        /// </summary>
        private const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";

        private const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";

        private const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";
        
        /// <summary >
        /// Gets the state machine.
        /// </summary >
        /// <param name="workflowStorage">The workflow storage.</param>
        /// <param name="waitForUserInput">if true the workflow is halted before every activity and waits for a user input to continue, 
        /// if false it runs automatically</param>
        /// <returns>Returns a state machine containing all needed activities for the Dali Export method </returns>
        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            StateMachine stateMachine;
            stateMachine = new StateMachine();
            // Fix EB-1314
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            // Stop is the single final id, and its transition at the end names no further step.
            stateMachine.FinalActivitiesIds = new List<string>() { STOP };

            // Every step from here through HandleOemWriteProtection fails straight to Stop, with
            // no data-logging step on those paths.
            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                // Fix EB-1314
                OnSuccess = OPEN_FILE,
                OnFailure = STOP
            });

            stateMachine.AddTransition(OPEN_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION,
                OnFailure = STOP
            });

            // Uses the generic InitializeCommunicationActivity, which pairs with
            // FinalizeCommunicationActivity later in the run.
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnFailure = STOP
            });

            // ignoreWarnings is passed only to this activity, together with
            // ApplicationProfile.DALI_EDITOR.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.DALI_EDITOR))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP
            });

            // Both device-property steps get the literal true where other activities get
            // waitForUserInput, so the caller's flag does not reach them.
            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, true))
            {
                OnSuccess = LOG_DEVICE_PROPERTIES,
                OnFailure = STOP
            });

            stateMachine.AddTransition(LOG_DEVICE_PROPERTIES, new Transition(new LogDevicePropertiesActivity(workflowStorage, true))
            {
                OnSuccess = IDENTICAL_DEVICE_COMPARISON,
                OnFailure = STOP
            });

            // Success continues to the file check, and then to conversion and completeness
            // validation, in that order.
            stateMachine.AddTransition(IDENTICAL_DEVICE_COMPARISON, new Transition(new IdenticalDeviceComparisonActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                OnFailure = STOP
            });

            stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CONVERT_FEATURE_DATA,
                OnFailure = STOP
            });

            stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_FEATURE_COMPLETENESS,
                OnFailure = STOP
            });

            stateMachine.AddTransition(VALIDATE_FEATURE_COMPLETENESS, new Transition(new FeatureCompletenessValidationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = HANDLE_OWP,
                OnFailure = STOP
            });

            stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_ACCESS_LEVEL,
                OnFailure = STOP
            });

            // Only OnSuccess is given for this step; no failure target is named.
            stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY
            });

            // Traceability leads directly to WriteFeatureData. From here on every failure target
            // is DATA_LOGGING_FAIL, so a DataLoggingActivity runs before Stop.
            stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WRITE_FEATURE_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VERIFY_FEATURE_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = READ_FEATURE_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            // Unlike the NFC run, read-back here is followed by the short-address reset rather
            // than the access-level reset.
            stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_SHORTADDRESS,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(RESET_SHORTADDRESS, new Transition(new ResetShortAddressActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DALI_FACTORY_NEW,
                OnFailure = DATA_LOGGING_FAIL
            });

            // The factory-new step runs after the short-address reset, and the access level is
            // reset only once both succeed.
            stateMachine.AddTransition(DALI_FACTORY_NEW, new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = DATA_LOGGING_FAIL
            });

            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                OnFailure = DATA_LOGGING_FAIL
            });

            // This id runs GenerateAndExportLabelDataActivity, and success goes on to
            // ASSIGN_CONFIG_RESULT. There is no EcoFactorylink exporter step in this run.
            stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ASSIGN_CONFIG_RESULT,
                OnFailure = DATA_LOGGING_FAIL
            });

            // Registered ahead of DATA_LOGGING and ASSIGN_CONFIG_RESULT, although those come
            // earlier on the success path. The path itself comes from the OnSuccess and OnFailure
            // ids. Both outcomes here end at Stop.
            stateMachine.AddTransition(DATA_LOGGING_FAIL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP
            });

            // Unlike DATA_LOGGING_FAIL, success here continues to view-model serialization, while
            // failure goes to Stop. Serialization therefore runs only at the end of the success
            // path.
            stateMachine.AddTransition(DATA_LOGGING,new Transition( new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CTC_SERIALIZE_VIEWMODELS_ACTIVITY,
                OnFailure = STOP
            });

            // Names only a success target, DATA_LOGGING, in the same way as SetAccessLevel.
            stateMachine.AddTransition(ASSIGN_CONFIG_RESULT, new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DATA_LOGGING
            });

            // The last working step: its success and its failure both lead to Stop.
            stateMachine.AddTransition(CTC_SERIALIZE_VIEWMODELS_ACTIVITY, new Transition(new CityTouchClientSerializeViewmodelsActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP
            });

            // Stop is built without success or failure targets.
            stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary >
        /// Modifies the state machine to add or remove features
        /// </summary >
        /// <param name="stateMachine">The state machine.</param>
        /// <param name="workflowStorage">The workflow storage.</param>
        /// <param name="waitForUserInput">if true the workflow is halted before every activity and waits for a user input to continue, 
        /// if false it runs automatically</param>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {

        }
    }
}
