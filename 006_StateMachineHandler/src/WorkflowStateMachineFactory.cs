/*
 * Builds a workflow for writing feature data to devices as a state machine of activities keyed by
 * string ids. Each activity has targets for success, failure, cancel, skip and retry, and the
 * batch guard also has a batch-success target. GetStateMachine registers the default graph. It
 * runs once per file: prepare, open a file, check the printer, load and check a schedule, and set
 * the batch size. Then, per device: identify, compare, convert, protect, write, verify, read back,
 * reset, finalize, label, print and log, and then either connect the next device or finish the
 * batch and reopen a file. ModifyStateMachine rewires or removes states by the keys
 * GetStateMachine registers, using flags from WorkflowStorage, so it works on a machine that
 * GetStateMachine already built. Every activity is handed the same WorkflowStorage instance.
 */
#region Namespace Declarations

using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using System.Globalization;
using Scheduler.Activity;
using Security.Activity;
using Traceability.Activity;
using StateMachineHandler;

#endregion

partial class WorkflowStateMachineFactory : IAbstractStateMachineFactory
{
    /// <summary>
    /// Each value is the key a state is registered under and the key that transition targets name,
    /// so values must stay distinct. Some differ from their constant names:
    /// CHECK_IF_DEVICE_MATCHES_FILE holds "CheckIfFeaturesMatchFile" and GENERATE_LABEL_IMAGE holds
    /// "GenerateLabelData". The machine sees only the value.
    /// </summary>
    protected const string PREPARE_SYSTEM = "PrepareSystem";
    protected const string OPEN_FILE = "OpenFile";
    protected const string ENTER_BATCH_SIZE = "EnterBatchSize";
    protected const string INITIALIZE_FIRST_TIME_COMMUNICATION = "InitializeFirstTimeCommunication";
    protected const string INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME = "InitializeCommunicationAfterFirstTime";
    protected const string WAIT_FOR_CONNECTED_DEVICE = "WaitForConnectedDevice";
    protected const string IDENTIFY_DEVICE = "IdentifyDevice";
    protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
    protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
    protected const string HANDLE_OWP = "HandleOemWriteProtection";
    protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
    protected const string TRACEABILITY = "Traceability";
    protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
    protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
    protected const string EXECUTE_SCHEDULE = "ExecuteSchedule";
    protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
    protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";
    protected const string DONE_AND_CONNECT_NEXT_DEVICE = "DoneAndConnectNextDevice";
    protected const string STOP = "Stop";
    protected const string RESET_SHORTADDRESS = "ResetShortAddress";
    protected const string DALI_FACTORY_NEW = "DaliFactoryNew";
    protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";
    protected const string FINISH_BATCH = "FinishBatch";
    protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    protected const string READ_FEATURE_DATA = "ReadFeatureData";
    protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    protected const string CHECK_DEVICE_PRESENT = "CheckDevicePresent";
    protected const string DATA_LOGGING = "DataLogging";
    protected const string DATA_LOGGING_WAIT_FOR_DEVICE = "DataLoggingWaitForDevice";
    protected const string DATA_LOGGING_ON_CANCEL = "DataLoggingCancel";
    protected const string PRINTING = "Printing";
    protected const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";
    protected const string LOAD_SCHEDULE = "LoadSchedule";
    protected const string CHECK_SCHEDULE = "CheckSchedule";
    protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";
    protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
    protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";
    protected const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";
    protected const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";

    /// <summary>
    /// This is the target of every cancel that leaves the workflow directly, and of both exits of
    /// DATA_LOGGING_ON_CANCEL. It is read as each transition is built, so a subclass that overrides
    /// it redirects all of these at once. By default, cancelling ends in STOP.
    /// </summary>
    protected virtual String CancelActivityId => STOP;

    #region IAbstractStateMachineFactory Members
    /// <summary>
    /// Creates the different states of program.
    /// </summary>
    /// <param name="workflowStorage">workflow storage with required configuration details</param>
    /// <param name="waitForUserInput">Wait for user input or not</param>
    /// <param name="ignoreWarnings">Ignore warnings or not.
    /// Warning would be treated as error when this parameter is false</param>
    /// <returns>The created state machine</returns>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        // A new machine and new activity objects are created on each call, and all of the
        // activities are given the same workflowStorage.
        var stateMachine = new StateMachine();

        #region AddTransition Section

        // This is the start state, set by StartActivityId below. Failure ends the run, and no
        // cancel target is set here.
        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = OPEN_FILE,
            OnFailure = STOP
        });

        // FINISH_BATCH also returns here, so every new batch starts by choosing a file and then
        // passes again through printer validation, schedule loading and the batch size.
        stateMachine.AddTransition(OPEN_FILE, new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
            OnFailure = STOP,
            OnCancel = CancelActivityId
        });

        // A retry returns to this same state to ask for the batch size again, and no failure
        // target is set. Success leads into the per-device part of the flow.
        stateMachine.AddTransition(ENTER_BATCH_SIZE, new Transition(new ConfigureBatchActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
            OnCancel = CancelActivityId,
            OnRetry = ENTER_BATCH_SIZE
        });

        // This is a common re-entry point. The retries of CONVERT_FEATURE_DATA,
        // CHECK_IF_DEVICE_MATCHES_FILE, IDENTICAL_DEVICE_COMPARISON and HANDLE_OWP come here, as
        // do both exits of DATA_LOGGING_WAIT_FOR_DEVICE.
        stateMachine.AddTransition(WAIT_FOR_CONNECTED_DEVICE, new Transition(new WaitForConnectedDeviceActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME,
            OnCancel = CancelActivityId
        });

        // This state is reached from WAIT_FOR_CONNECTED_DEVICE and from
        // DONE_AND_CONNECT_NEXT_DEVICE for later devices of a batch. It is also reached from a
        // retry of FINALIZE_COMMUNICATION unless ModifyStateMachine redirects that retry. Its
        // success leads to IDENTIFY_DEVICE.
        stateMachine.AddTransition(INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = IDENTIFY_DEVICE,
            OnCancel = CancelActivityId,
            OnFailure = STOP
        });

        // This is the only activity given ignoreWarnings and the storage's Profile. A retry
        // repeats identification in this same state.
        stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, workflowStorage.Profile))
        {
            OnSuccess = GET_DEVICE_PROPERTIES,
            OnFailure = STOP,
            OnCancel = CancelActivityId,
            OnRetry = IDENTIFY_DEVICE
        });

        // A retry here does not convert again. It goes back to WAIT_FOR_CONNECTED_DEVICE, so the
        // whole per-device chain from initialization runs again for the device connected next.
        stateMachine.AddTransition(CONVERT_FEATURE_DATA, new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VALIDATE_FEATURE_COMPLETENESS,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE
        });

        stateMachine.AddTransition(VALIDATE_FEATURE_COMPLETENESS,
            new Transition(new FeatureCompletenessValidationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = HANDLE_OWP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnFailure = STOP
            });

        // In the flow this follows IDENTICAL_DEVICE_COMPARISON and precedes CONVERT_FEATURE_DATA,
        // as the OnSuccess targets set it.
        stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE, new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CONVERT_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE,
        });

        // A retry, like those of the match check and the conversion, returns to
        // WAIT_FOR_CONNECTED_DEVICE rather than repeating this comparison.
        stateMachine.AddTransition(IDENTICAL_DEVICE_COMPARISON, new Transition(new IdenticalDeviceComparisonActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE
        });

        // This activity gets DataLoggingReadDevicePropertiesEnabled in place of waitForUserInput.
        // From this state on, most cancels go through DATA_LOGGING_ON_CANCEL rather than straight
        // to CancelActivityId, so a DataLoggingActivity runs before the cancel takes effect.
        stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, workflowStorage.DataLoggingReadDevicePropertiesEnabled))
        {
            OnSuccess = IDENTICAL_DEVICE_COMPARISON,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP
        });

        // In single-shot mode this follows VERIFY_FEATURE_DATA and reads the device back after the
        // write. A skip leads to DATA_LOGGING_WAIT_FOR_DEVICE and from there to a new device.
        stateMachine.AddTransition(READ_FEATURE_DATA, new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = RESET_SHORTADDRESS,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = READ_FEATURE_DATA
        });

        // A retry goes back to WAIT_FOR_CONNECTED_DEVICE, not to this state.
        stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = SET_ACCESS_LEVEL,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnFailure = STOP,
            OnRetry = WAIT_FOR_CONNECTED_DEVICE
        });

        // Only success and cancel targets are set. ModifyStateMachine may redirect the success to
        // EXECUTE_SCHEDULE, which then continues to TRACEABILITY, so the schedule runs with the
        // access level already set.
        stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = TRACEABILITY,
            OnCancel = DATA_LOGGING_ON_CANCEL,
        });

        // LOAD_SCHEDULE and CHECK_SCHEDULE are part of the default path between printer validation
        // and the batch size whatever the schedule settings are. Only the per-device
        // EXECUTE_SCHEDULE is made conditional in ModifyStateMachine.
        stateMachine.AddTransition(LOAD_SCHEDULE, new Transition(new LoadScheduleFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CHECK_SCHEDULE,
            OnFailure = STOP,
            OnCancel = CancelActivityId
        });

        stateMachine.AddTransition(CHECK_SCHEDULE, new Transition(new CheckSchedulerActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = ENTER_BATCH_SIZE,
            OnFailure = STOP,
            OnCancel = CancelActivityId
        });

        // Traceability comes after the access level, or after the schedule when that is added, and
        // before the write. A retry repeats it.
        stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WRITE_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = TRACEABILITY
        });

        // In single-shot mode success goes on to verification; otherwise ModifyStateMachine sends
        // it straight to READ_FEATURE_DATA.
        stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VERIFY_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = WRITE_FEATURE_DATA
        });

        // A retry goes back to CONVERT_FEATURE_DATA. The data is then converted and passes
        // completeness validation, OEM write protection, the access level, the schedule if added,
        // traceability and the write again before it is verified once more.
        stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = READ_FEATURE_DATA,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = CONVERT_FEATURE_DATA
        });

        // Only a success target is set, to FINALIZE_COMMUNICATION. This state runs after
        // DALI_FACTORY_NEW.
        stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = FINALIZE_COMMUNICATION
        });

        // This state is reached from READ_FEATURE_DATA or, when it is added, from
        // ADD_SPECIFIC_LABEL_DATA.
        stateMachine.AddTransition(RESET_SHORTADDRESS, new Transition(new ResetShortAddressActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DALI_FACTORY_NEW,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = RESET_SHORTADDRESS
        });

        // Only success and failure targets are set. Success leads to RESET_ACCESS_LEVEL.
        stateMachine.AddTransition(DALI_FACTORY_NEW, new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = RESET_ACCESS_LEVEL,
            OnFailure = STOP
        });

        // The success and retry targets here are defaults. ModifyStateMachine may send success to
        // ASSIGN_CONFIG_RESULT, and may send retry to INITIALIZE_FIRST_TIME_COMMUNICATION or
        // READ_FEATURE_DATA. No failure target is set.
        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME
        });

        // This is the only transition with OnBatchSuccess. One outcome continues the batch through
        // DONE_AND_CONNECT_NEXT_DEVICE, and the other ends it in FINISH_BATCH; the activity
        // decides which outcome it returns.
        stateMachine.AddTransition(BATCH_COMPLETED_GUARD, new Transition(new BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DONE_AND_CONNECT_NEXT_DEVICE,
            OnBatchSuccess = FINISH_BATCH
        });

        // Finishing a batch loops back to OPEN_FILE rather than to STOP.
        stateMachine.AddTransition(FINISH_BATCH, new Transition(new FinishBatchActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = OPEN_FILE
        });

        // Success skips WAIT_FOR_CONNECTED_DEVICE and starts the next device at initialization.
        // ModifyStateMachine may replace this target with CHECK_DEVICE_PRESENT.
        stateMachine.AddTransition(DONE_AND_CONNECT_NEXT_DEVICE, new Transition(new DoneAndConnectNextDeviceActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME,
            OnCancel = CancelActivityId
        });

        // This is one of three states built on DataLoggingActivity, each a separate instance under
        // its own key. This one follows a skip, returns to waiting for a device on both success
        // and skip, and retries itself.
        stateMachine.AddTransition(DATA_LOGGING_WAIT_FOR_DEVICE, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
            OnSkip = WAIT_FOR_CONNECTED_DEVICE,
            OnRetry = DATA_LOGGING_WAIT_FOR_DEVICE
        });

        // This is the cancel route for device states. Both success and skip continue to
        // CancelActivityId, so a cancel ends the same way after the logging step as it would
        // without it.
        stateMachine.AddTransition(DATA_LOGGING_ON_CANCEL, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CancelActivityId,
            OnSkip = CancelActivityId,
            OnRetry = DATA_LOGGING_ON_CANCEL
        });

        // STOP has no outgoing targets. It is registered as both the final activity and the
        // shutdown activity below.
        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

        stateMachine.StartActivityId = PREPARE_SYSTEM;

        // STOP is the only entry in the final list.
        stateMachine.FinalActivitiesIds = new List<String> { STOP };

        stateMachine.ShutdownActivityId = STOP;

        // This uses the same activity type as VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING but is a
        // separate instance under its own key. It runs once per file and continues to
        // LOAD_SCHEDULE, and a cancel here goes directly to CancelActivityId without logging.
        stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = LOAD_SCHEDULE,
            OnFailure = STOP,
            OnCancel = CancelActivityId,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE
        });

        // This state runs per device after GENERATE_LABEL_IMAGE and before PRINTING. A retry
        // checks the printer again.
        stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = PRINTING,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING
        });

        // In single-shot mode ASSIGN_CONFIG_RESULT follows printing. In other modes
        // FINALIZE_COMMUNICATION leads there directly, so both modes join at that state.
        stateMachine.AddTransition(PRINTING, new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = ASSIGN_CONFIG_RESULT,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = PRINTING
        });

        stateMachine.AddTransition(ASSIGN_CONFIG_RESULT, new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = DATA_LOGGING,
        });

        // This is the regular logging step per device. Success reaches BATCH_COMPLETED_GUARD,
        // while a skip goes to the wait-for-device logging state and bypasses the guard.
        stateMachine.AddTransition(DATA_LOGGING, new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = BATCH_COMPLETED_GUARD,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = DATA_LOGGING
        });

        // This state sits between GENERATE_AND_EXPORT_LABEL_DATA and the printer check, and no
        // skip target is set.
        stateMachine.AddTransition(GENERATE_LABEL_IMAGE, new Transition(new WorkflowGenerateLabelImageActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnRetry = GENERATE_LABEL_IMAGE
        });

        // Outside single-shot mode, ModifyStateMachine removes this state together with
        // GENERATE_LABEL_IMAGE and VERIFY_FEATURE_DATA.
        stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA, new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = GENERATE_LABEL_IMAGE,
            OnFailure = STOP,
            OnCancel = DATA_LOGGING_ON_CANCEL,
            OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
            OnRetry = GENERATE_AND_EXPORT_LABEL_DATA
        });

        #endregion

        // ModifyStateMachine modifies and removes states by the keys registered here, so it
        // expects a machine in exactly this form.
        return stateMachine;
    }

    /// <summary>
    /// Used to modify default transitions defined in GetStateMachine.
    /// </summary>
    /// <param name="stateMachine">State Machine instance to modify transitions</param>
    /// <param name="workflowStorage">workflow storage with required configuration details</param>
    /// <param name="waitForUserInput">Wait for user input or not</param>
    public virtual void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        #region Workflow Configuration Based
        // Either the regular or the single-shot schedule location enables the schedule step. It is
        // inserted between SET_ACCESS_LEVEL and TRACEABILITY, after the OEM write protection is
        // handled, by redirecting the success target below. With user input the person may pick
        // a scheduler file at the open-file step, after the machine is built, so the step is
        // there as well.
        if (!string.IsNullOrEmpty(workflowStorage.SchedulerFileLocation) || !string.IsNullOrEmpty(workflowStorage.SingleShotSchedulerFileLocation) || waitForUserInput)
        {
            // A retry repeats the schedule step. Cancel and skip follow the same routes as the
            // neighbouring device states.
            stateMachine.AddTransition(EXECUTE_SCHEDULE,
                new Transition(new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = TRACEABILITY,
                    OnFailure = STOP,
                    OnCancel = DATA_LOGGING_ON_CANCEL,
                    OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                    OnRetry = EXECUTE_SCHEDULE
                });

            // TRACEABILITY stays reachable because EXECUTE_SCHEDULE's own success points there.
            // For example, with SchedulerFileLocation empty, SingleShotSchedulerFileLocation set
            // and waitForUserInput false, the condition is true and the path becomes
            // SET_ACCESS_LEVEL, EXECUTE_SCHEDULE, TRACEABILITY.
            stateMachine.ModifyTransition(SET_ACCESS_LEVEL, TransitionType.OnSuccess, EXECUTE_SCHEDULE);
        }

        // When identification is not repeated for every device, a retry of the finalization skips
        // IDENTIFY_DEVICE. A separate initialization state goes straight to GET_DEVICE_PROPERTIES.
        // This applies only when device presence is not checked; that case is handled below.
        if (!workflowStorage.WorkflowConfiguration.IdentifyAlways)
        {
            // For example, IdentifyAlways false with CheckDevicePresent false adds the state
            // below. IdentifyAlways false with CheckDevicePresent true adds nothing here and
            // leaves the changes to the presence block further down.
            if (!workflowStorage.WorkflowConfiguration.CheckDevicePresent)
            {
                // This uses the same activity type as INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME
                // but is a separate instance whose success bypasses IDENTIFY_DEVICE.
                stateMachine.AddTransition(INITIALIZE_FIRST_TIME_COMMUNICATION,
                    new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
                    {
                        OnSuccess = GET_DEVICE_PROPERTIES,
                        OnCancel = CancelActivityId,
                        OnFailure = STOP
                    });

                // Otherwise a retry would identify the device again.
                stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnRetry, INITIALIZE_FIRST_TIME_COMMUNICATION);
            }
        }

        // For example, CheckDevicePresent true together with IdentifyAlways true, or with
        // WriteAndVerify true, changes nothing in this block. The next device then goes through
        // full initialization and identification.
        if (workflowStorage.WorkflowConfiguration.CheckDevicePresent)
        {
            // The presence check is used only when neither identification nor write-and-verify is
            // repeated. It follows the person's connecting the next device, and its success jumps
            // directly to HANDLE_OWP, reusing the earlier device's identification and conversion.
            if (!workflowStorage.WorkflowConfiguration.IdentifyAlways && !workflowStorage.WorkflowConfiguration.WriteAndVerify)
            {
                // Failure and retry both return to this state, so it keeps checking until it
                // succeeds or is cancelled. A cancel goes directly to CancelActivityId without
                // data logging.
                stateMachine.AddTransition(CHECK_DEVICE_PRESENT,
                    new Transition(new CheckIfDevicePresentActivity(workflowStorage, waitForUserInput))
                    {
                        OnSuccess = HANDLE_OWP,
                        OnCancel = CancelActivityId,
                        OnFailure = CHECK_DEVICE_PRESENT,
                        OnRetry = CHECK_DEVICE_PRESENT
                    });

                // Without this redirect, DONE_AND_CONNECT_NEXT_DEVICE would still lead to
                // INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME and the new state would never be
                // entered.
                stateMachine.ModifyTransition(DONE_AND_CONNECT_NEXT_DEVICE, TransitionType.OnSuccess, CHECK_DEVICE_PRESENT);
            }
        }

        #endregion

        #region SolutionBuilder Configuration Based
        // The person's own data is asked for once the device is written and read back.
        if (ConfigurationActivityRequired(workflowStorage))
        {
            // A cancel leaves directly through CancelActivityId rather than
            // DATA_LOGGING_ON_CANCEL, and no failure, skip or retry target is set.
            stateMachine.AddTransition(ADD_SPECIFIC_LABEL_DATA, new Transition(new AddSpecificLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_SHORTADDRESS,
                OnCancel = CancelActivityId
            });

            // The chain becomes READ_FEATURE_DATA, ADD_SPECIFIC_LABEL_DATA, RESET_SHORTADDRESS.
            // READ_FEATURE_DATA itself follows verification in single-shot mode and follows the
            // write directly otherwise.
            stateMachine.ModifyTransition(READ_FEATURE_DATA, TransitionType.OnSuccess, ADD_SPECIFIC_LABEL_DATA);
        }

        // In multi-configuration mode, verification and label generation are removed.
        if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.SingleShot)
        {
            // RemoveActivity is called after the success targets that pointed to these states are
            // redirected: the write goes on to the read, the finalization to the result.
            stateMachine.ModifyTransition(WRITE_FEATURE_DATA, TransitionType.OnSuccess, READ_FEATURE_DATA);
            // The label and printing steps are bypassed; from ASSIGN_CONFIG_RESULT the flow goes
            // on to DATA_LOGGING and the batch guard as usual.
            stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnSuccess, ASSIGN_CONFIG_RESULT);
            stateMachine.RemoveActivity(VERIFY_FEATURE_DATA);
            stateMachine.RemoveActivity(GENERATE_AND_EXPORT_LABEL_DATA);
            stateMachine.RemoveActivity(GENERATE_LABEL_IMAGE);
        }
        #endregion WorkflowDataHandler Configuration based

        #region Data logging based
        // Only applies when both data logging and reading device properties are on and
        // identification is not forced. A retry of the finalization then starts at
        // READ_FEATURE_DATA, so the first-time initialization is removed; the device-present
        // check stays.
        if (workflowStorage.DataLoggingEnabled &&
            (workflowStorage.DataLoggingReadDevicePropertiesEnabled && !workflowStorage.WorkflowConfiguration.IdentifyAlways))
        {
            // This inner check repeats, with IdentifyAlways false, the condition that added
            // INITIALIZE_FIRST_TIME_COMMUNICATION, so the state removed here is one that was
            // added. The block must stay after that earlier one because it overrides the retry
            // target set there.
            if (!workflowStorage.WorkflowConfiguration.CheckDevicePresent)
            {
                stateMachine.RemoveActivity(INITIALIZE_FIRST_TIME_COMMUNICATION);
                // For example, with DataLoggingEnabled and DataLoggingReadDevicePropertiesEnabled
                // true and IdentifyAlways and CheckDevicePresent false, the retry first set to
                // INITIALIZE_FIRST_TIME_COMMUNICATION is replaced. It now goes to
                // READ_FEATURE_DATA and on to RESET_SHORTADDRESS.
                stateMachine.ModifyTransition(FINALIZE_COMMUNICATION, TransitionType.OnRetry, READ_FEATURE_DATA);
            }
        }
        #endregion

        #region Culture Info based 
        // A name such as "de-DE" gives that culture, and CreateSpecificCulture maps a neutral name
        // such as "de" to a specific culture. Null or empty gives the invariant culture. An
        // unknown name makes CreateSpecificCulture throw before the assignment, so the machine's
        // culture is left as it was.
        stateMachine.CurrentCultureInfo = !string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ?
            CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage) : CultureInfo.InvariantCulture;
        #endregion
    }
    #endregion
}
