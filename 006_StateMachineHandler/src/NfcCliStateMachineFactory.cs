/*
 * Builds the step graph for an NFC device run. GetStateMachine creates a StateMachine that starts
 * at the PrepareSystem id and has Stop as its only final id. It then registers one transition per
 * step; each transition wraps an activity and names the id to go to on success and on failure.
 * Every activity is built with the same WorkflowStorage, which is the state the steps share. Steps
 * from PrepareSystem through HandleOemWriteProtection fail straight to Stop. From Traceability on,
 * failures first pass through a data-logging step. ModifyStateMachine has an empty body and leaves
 * the machine as built.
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

/// <summary>
/// Class to provide a workflowstorage all necessary and to interprete for one specific export method
/// </summary>
internal class NfcCliStateMachineFactory : IAbstractStateMachineFactory
{
    /// <summary>
    /// These strings are the state ids. Each one is passed to AddTransition as a key or as a
    /// success or failure target, or is set as the start or final id. The string value, not the
    /// constant's name, is what reaches the StateMachine: CHECK_IF_DEVICE_MATCHES_FILE, for
    /// example, holds "CheckIfFeaturesMatchFile".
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
    private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    private const string READ_FEATURE_DATA = "ReadFeatureData";
    private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
    private const string ECOFACTORYLINK = "ECOFactorylink";
    private const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
    /// <summary>
    /// Two ids for steps that both run a DataLoggingActivity. DATA_LOGGING is reached only after
    /// AssignConfigResult. DATA_LOGGING_FAIL is the failure target of each step from Traceability
    /// onward.
    /// </summary>
    private const string DATA_LOGGING = "DataLogging";
    private const string DATA_LOGGING_FAIL = "DataLoggingFail";
    private const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";
    private const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";
    
    /// <summary >
    /// Gets the state machine.
    /// </summary >
    /// <param name="workflowStorage">The workflow storage.</param>
    /// <param name="waitForUserInput">if true the workflow is halted before every activity and waits for a user input to continue, 
    /// if false it runs automatically</param>
    /// <returns>Returns a state machine containing all needed activities for the sink method </returns>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        #region Local variables

        StateMachine stateMachine;

        #endregion Local variables

        stateMachine = new StateMachine();

        // Fix EB-1314
        stateMachine.StartActivityId = PREPARE_SYSTEM;
        // Stop is the single final id, and its own transition at the end names no further step.
        stateMachine.FinalActivitiesIds = new List<string>() { STOP };
        // A failure here or in any step up to HandleOemWriteProtection goes directly to Stop, so
        // no data-logging step runs on those paths.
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

        // Uses the NFC-specific communication activity, which pairs with
        // FinalizeNfcCommunicationActivity near the end of the run.
        stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = IDENTIFY_DEVICE,
            OnFailure = STOP
        });

        // ignoreWarnings reaches only this activity, which is also given
        // ApplicationProfile.NFC_EDITOR.
        stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.NFC_EDITOR))
        {
            OnSuccess = GET_DEVICE_PROPERTIES,
            OnFailure = STOP
        });

        // Both device-property steps receive the literal true where the other activities receive
        // waitForUserInput, so the caller's flag does not reach them.
        stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, true))
        {
            OnSuccess = LOG_DEVICE_PROPERTIES,
            OnFailure = STOP
        });

        stateMachine.AddTransition(LOG_DEVICE_PROPERTIES, new Transition(new LogDevicePropertiesActivity(workflowStorage, true))
        {
            OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
            OnFailure = STOP
        });

        // The device is checked against the file before its feature data is converted and then
        // validated for completeness.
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

        // Only OnSuccess is set for this step; no failure target is named.
        stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = TRACEABILITY
        });

        // From here on every failure target is DATA_LOGGING_FAIL, so a DataLoggingActivity runs
        // before the run reaches Stop.
        stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SET_FEATURE_WRITE_FLAGS,
            OnFailure = DATA_LOGGING_FAIL
        });

       // This step sits between Traceability and WriteFeatureData; the DALI machine in this
       // document has no such step.
       stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS, new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WRITE_FEATURE_DATA,
            OnFailure = DATA_LOGGING_FAIL
        }); 

        // Write, verify and read-back run in this order, and each hands over to the next only on
        // success.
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

        stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = RESET_ACCESS_LEVEL,
            OnFailure = DATA_LOGGING_FAIL
        });

        // The access level is reset after read-back, and communication is finalized after that.
        stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = FINALIZE_COMMUNICATION,
            OnFailure = DATA_LOGGING_FAIL
        });

        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
            OnFailure = DATA_LOGGING_FAIL
        });

        // The id GENERATE_AND_EXPORT_LABEL_DATA runs EcoFactorylinkInputExporterActivity. The
        // following id, ECOFACTORYLINK, runs GenerateAndExportLabelDataActivity. The ids and the
        // activities they run are paired as written here, so check both when changing either step.
        stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new EcoFactorylinkInputExporterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = ECOFACTORYLINK,
            OnFailure = DATA_LOGGING_FAIL
        });

        stateMachine.AddTransition(ECOFACTORYLINK, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = ASSIGN_CONFIG_RESULT,
            OnFailure = DATA_LOGGING_FAIL
        });

        // Like SetAccessLevel, this step names only a success target, which is DATA_LOGGING.
        stateMachine.AddTransition(ASSIGN_CONFIG_RESULT, new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DATA_LOGGING
        });

        // Both outcomes of the success-path logging end at Stop.
        stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = STOP,
            OnFailure = STOP
        });

        // A separate DataLoggingActivity instance built with the same arguments, kept under its
        // own id so that failure paths reach a different state from the success path. It also ends
        // at Stop either way.
        stateMachine.AddTransition(DATA_LOGGING_FAIL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = STOP,
            OnFailure = STOP
        });


        // Stop is built without success or failure targets.
        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));
        return stateMachine;
    }

    /// <summary>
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
