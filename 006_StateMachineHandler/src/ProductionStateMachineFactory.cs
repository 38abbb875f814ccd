/*
 * Builds the state graph for a production run, then adapts it to the chosen configuration mode.
 * GetStateMachine registers each activity under a string id and wires its outcomes (success,
 * failure, cancel, skip, retry, batch success) to the ids of the next states, with every activity
 * sharing one WorkflowStorage. ModifyStateMachine must run on a machine that GetStateMachine
 * built, because it rewires and removes states by those ids. It inserts a label step when one is
 * required, removes the batch states outside batch mode and sets the culture.
 */
using FeaturesHandler.Activity;
using System.Collections.Generic;
using System.Linq;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using Security.Activity;
using StateMachineHandler;
using System.Globalization;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

internal partial class ProductionStateMachineFactory : IAbstractStateMachineFactory
{
    // Activity identifiers
    protected const string PREPARE_SYSTEM = "PrepareSystem";
    protected const string OPEN_FILE = "OpenFile";
    protected const string ENTER_BATCH_SIZE = "EnterBatchSize";
    protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
    protected const string WAIT_FOR_DEVICE_PRESENT = "WaitForDevicePresent";
    protected const string IDENTIFY_DEVICE = "IdentifyDevice";
    protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
    protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
    protected const string HANDLE_OWP = "HandleOemWriteProtection";
    protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
    protected const string TRACEABILITY = "Traceability";
    protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
    protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
    protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
    protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";
    protected const string DONE_AND_WAIT_FOR_DEVICE_LEAVE = "DoneAndWaitForDeviceLeave";
    protected const string STOP = "Stop";
    protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";
    protected const string FINISH_BATCH = "FinishBatch";
    protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    protected const string READ_FEATURE_DATA = "ReadFeatureData";
    protected const string ECOFACTORYLINK = "ECOFactorylink";
    protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    protected const string UNIQUE_ID_CHECK = "UniqueIdCheck";
    protected const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
    /// <summary>
    /// These three ids each get their own DataLoggingActivity instance, so logging can lead on to
    /// different states depending on how the device run ended.
    /// </summary>
    protected const string DATA_LOGGING = "DataLogging";
    protected const string DATA_LOGGING_FAIL_ON_CANCEL = "DataLoggingFailOnCancel";
    protected const string DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE = "DataLoggingFailWaitForDeviceLeave";
    protected const string PRINTING = "Printing";
    protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";
    protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
    protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";
    protected const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";
    protected const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";

    /// <summary>
    /// Cancel target for the early states and for the logging state that runs after a cancel. It is
    /// read each time a transition is built, so a derived class that overrides it redirects all of
    /// those cancels together. Here it restarts at PrepareSystem.
    /// </summary>
    protected virtual string CancelActivityId => PREPARE_SYSTEM;

    /// <summary>
    /// In batch mode the success path runs PrepareSystem, OpenFile, the printer check,
    /// EnterBatchSize and WaitForDevicePresent, then the device steps through Printing and
    /// DataLogging to BatchCompletedGuard. The guard either loops to the next device through
    /// DoneAndWaitForDeviceLeave or ends the batch and returns to OpenFile.
    /// </summary>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = OPEN_FILE,
            OnFailure = STOP
        });

        // Cancelling the file choice goes to CancelActivityId, which in this class means
        // PrepareSystem again.
        stateMachine.AddTransition(OPEN_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
            OnFailure = STOP,
            OnCancel = CancelActivityId
        });

        // Add activities into the state machine
        stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = ENTER_BATCH_SIZE,
            OnFailure = STOP,
            OnCancel = CancelActivityId,
            OnSkip = ENTER_BATCH_SIZE,
            OnRetry = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE
        });
        // No OnFailure target is set, and a retry re-enters the batch size entry.
        stateMachine.AddTransition(ENTER_BATCH_SIZE, new Transition(new ConfigureBatchActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WAIT_FOR_DEVICE_PRESENT,
            OnCancel = CancelActivityId,
            OnRetry = ENTER_BATCH_SIZE
        });
        // Start of the loop for each device: DoneAndWaitForDeviceLeave returns here, and most
        // device steps send a retry here, so the chain restarts with communication setup.
        stateMachine.AddTransition(WAIT_FOR_DEVICE_PRESENT, new Transition(new WaitForDeviceActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = INITIALIZE_COMMUNICATION,
            OnCancel = CancelActivityId
        });
        // A retry goes back to waiting for the device instead of re-running this step.
        stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = IDENTIFY_DEVICE,
            OnCancel = CancelActivityId,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_DEVICE_PRESENT
        });
        // Only this activity receives ignoreWarnings and the target application profile.
        stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, TargetApplicationProfile.Profile))
        {
            OnSuccess = GET_DEVICE_PROPERTIES,
            OnFailure = STOP,
            OnCancel = CancelActivityId,
            OnRetry = WAIT_FOR_DEVICE_PRESENT
        });
        // Gets a fixed true as its second argument, whatever waitForUserInput is. From this state
        // on, most cancels go to DATA_LOGGING_FAIL_ON_CANCEL instead of straight to
        // CancelActivityId.
        stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, true))
        {
            OnSuccess = UNIQUE_ID_CHECK,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnFailure = STOP
        });
        stateMachine.AddTransition(UNIQUE_ID_CHECK, new Transition(new UniqueIdCheckActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnRetry = WAIT_FOR_DEVICE_PRESENT,
            OnFailure = STOP
        });
        stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CONVERT_FEATURE_DATA,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnRetry = WAIT_FOR_DEVICE_PRESENT,
            OnFailure = STOP
        });
        stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VALIDATE_FEATURE_COMPLETENESS,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_DEVICE_PRESENT
        });
        // Unlike the steps on either side of it, this state has no OnRetry target.
        stateMachine.AddTransition(VALIDATE_FEATURE_COMPLETENESS, new Transition(new FeatureCompletenessValidationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = HANDLE_OWP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnFailure = STOP,
        });
        stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SET_ACCESS_LEVEL,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnRetry = WAIT_FOR_DEVICE_PRESENT,
            OnFailure = STOP
        });
        // Only success and cancel are wired here; no failure or retry target is set.
        stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = TRACEABILITY,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL
        });
        // From here through Printing, most states send OnSkip to
        // DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE. This leaves the remaining device steps out and, in
        // the graph built here, moves on through DoneAndWaitForDeviceLeave to the next device.
        stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SET_FEATURE_WRITE_FLAGS,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = TRACEABILITY
        });
        stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS, new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WRITE_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = SET_FEATURE_WRITE_FLAGS
        });
        // A retry of the write or the verify restarts at WAIT_FOR_DEVICE_PRESENT, while the flag
        // and read steps retry in place.
        stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VERIFY_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = WAIT_FOR_DEVICE_PRESENT
        });
        stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = READ_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = WAIT_FOR_DEVICE_PRESENT
        });
        // ModifyStateMachine may retarget OnSuccess to ADD_SPECIFIC_LABEL_DATA, which then rejoins
        // the path at RESET_ACCESS_LEVEL.
        stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = RESET_ACCESS_LEVEL,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = READ_FEATURE_DATA
        });
        // Only OnSuccess is set for this state.
        stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = FINALIZE_COMMUNICATION
        });
        // A retry restarts at INITIALIZE_COMMUNICATION, which leaves out the wait for device
        // presence.
        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = ECOFACTORYLINK,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = INITIALIZE_COMMUNICATION
        });
        stateMachine.AddTransition(ECOFACTORYLINK, new Transition(new EcoFactorylinkInputExporterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
            OnRetry = ECOFACTORYLINK,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
        });
        stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = GENERATE_LABEL_IMAGE,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = GENERATE_AND_EXPORT_LABEL_DATA
        });
        // Has no OnSkip target, unlike the label export before it and the printer check after it.
        stateMachine.AddTransition(GENERATE_LABEL_IMAGE, new Transition(new WorkflowGenerateLabelImageActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnRetry = GENERATE_LABEL_IMAGE
        });
        // A second ValidateDirectPrinterActivity instance under its own id, so this check and the
        // one after OpenFile route their outcomes independently.
        stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = PRINTING,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING
        });
        stateMachine.AddTransition(PRINTING, new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = ASSIGN_CONFIG_RESULT,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = PRINTING
        });
        // Only OnSuccess is set; it leads into the normal logging state.
        stateMachine.AddTransition(ASSIGN_CONFIG_RESULT, new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DATA_LOGGING
        });
        // In batch mode success goes to the guard. Outside batch mode ModifyStateMachine retargets
        // it before the guard is removed.
        stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = BATCH_COMPLETED_GUARD,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = DATA_LOGGING
        });
        // OnBatchSuccess is the only outcome that ends the batch, by going to FinishBatch; plain
        // success goes on to the next device.
        stateMachine.AddTransition(BATCH_COMPLETED_GUARD, new Transition(new BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
            OnBatchSuccess = FINISH_BATCH
        });
        // Goes back to WAIT_FOR_DEVICE_PRESENT, which closes the loop for each device. A cancel
        // here goes to CancelActivityId directly, with no logging before it.
        stateMachine.AddTransition(DONE_AND_WAIT_FOR_DEVICE_LEAVE, new Transition(new DoneAndWaitForDeviceLeaveActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WAIT_FOR_DEVICE_PRESENT,
            OnCancel = CancelActivityId
        });
        // After a finished batch, control returns to OpenFile, so the next run starts again from
        // file selection and batch size entry.
        stateMachine.AddTransition(FINISH_BATCH, new Transition(new FinishBatchActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = OPEN_FILE
        });
        // STOP has no outgoing targets. It is set below as both the only final state and the
        // shutdown state.
        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));
        // Success and skip of this logging instance both lead on to CancelActivityId, so a
        // cancelled device passes through logging before the cancel target. A retry repeats the
        // logging.
        stateMachine.AddTransition(DATA_LOGGING_FAIL_ON_CANCEL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CancelActivityId,
            OnSkip = CancelActivityId,
            OnRetry = DATA_LOGGING_FAIL_ON_CANCEL
        });
        // Third logging instance, reached through skips. In the graph built here, both success and
        // skip lead to DoneAndWaitForDeviceLeave.
        stateMachine.AddTransition(DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
            OnSkip = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
            OnRetry = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
        });

        stateMachine.StartActivityId = PREPARE_SYSTEM;
        // End the state machine with the activity defined in the FinalActivitiesIds property
        stateMachine.FinalActivitiesIds = new List<string> { STOP };
        // Failures and shutdown both end up in the same STOP state.
        stateMachine.ShutdownActivityId = STOP;
        return stateMachine;
    }

    /// <summary>
    /// Expects the machine from GetStateMachine, because each call here modifies or removes ids
    /// registered there. It first inserts the label step, then removes the batch states, then sets
    /// the culture.
    /// </summary>
    public virtual void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // When this returns true, the label step is added and READ_FEATURE_DATA is routed into it
        // whatever the configuration mode is.
        if (SpecificLabelDataRequired(workflowStorage))
        {
            // Inject new state AddSpecificLabelData into the state machine
            stateMachine.AddTransition(ADD_SPECIFIC_LABEL_DATA, new Transition(new AddSpecificLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnCancel = CancelActivityId
            });

            // Update Read state in the state machine
            stateMachine.ModifyTransition(READ_FEATURE_DATA, TransitionType.OnSuccess, ADD_SPECIFIC_LABEL_DATA);
        }
        else if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Batch)
        {
            // This sets the same target that GetStateMachine already uses. In batch mode without a
            // step for specific label data, the default route is left unchanged.
            stateMachine.ModifyTransition(READ_FEATURE_DATA, TransitionType.OnSuccess, RESET_ACCESS_LEVEL);
        }

        // Finally remove all batch related states from state machine.
        if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Batch)
        {
            stateMachine.ModifyTransition(DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE, TransitionType.OnSuccess, ECOFACTORYLINK);
            // These states have to be removed. The routes that point to them are redirected
            // first: the printer check goes on to the device, the logging to its leave.
            stateMachine.ModifyTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, TransitionType.OnSuccess, WAIT_FOR_DEVICE_PRESENT);
            // OnSkip needs the same retarget as OnSuccess, because both pointed at
            // ENTER_BATCH_SIZE.
            stateMachine.ModifyTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, TransitionType.OnSkip, WAIT_FOR_DEVICE_PRESENT);
            // This success pointed at BATCH_COMPLETED_GUARD. After this line each device ends
            // through DoneAndWaitForDeviceLeave and loops back to WAIT_FOR_DEVICE_PRESENT without
            // the batch completion check.
            stateMachine.ModifyTransition(DATA_LOGGING, TransitionType.OnSuccess, DONE_AND_WAIT_FOR_DEVICE_LEAVE);
            // FINISH_BATCH could be reached only through the guard's OnBatchSuccess, so removing
            // both leaves no route into it.
            stateMachine.RemoveActivity(FINISH_BATCH);
            stateMachine.RemoveActivity(BATCH_COMPLETED_GUARD);
            // OpenFile still leads to the printer check after it, which now goes past this removed
            // state. The state's own retry loop is removed with it.
            stateMachine.RemoveActivity(ENTER_BATCH_SIZE);
        }

        // A null or empty SelectedLanguage falls back to InvariantCulture. Otherwise
        // CreateSpecificCulture turns a neutral name into a specific one, for example "de" into
        // "de-DE", and throws CultureNotFoundException for an unknown name.
        stateMachine.CurrentCultureInfo = string.IsNullOrEmpty(workflowStorage.SelectedLanguage)
            ? CultureInfo.InvariantCulture
            : CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage);
    }
}
