/*
 * Builds the NFC read workflow. It prepares the system, waits for a device, opens communication,
 * identifies the device and fetches its properties. It then decides what to read, reads the AOC
 * value and the 1-10V minimum dim level, and closes communication. The chain is linear: each step
 * goes to the next on success and to Stop on failure. The exceptions are preparation, which can
 * retry itself, and the device wait, which can also cancel. Before wiring the states, the storage
 * is seeded from config flag 6. Every activity except preparation takes its wait flag from that
 * flag being nonzero rather than from waitForUserInput.
 */
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler;
using FeaturesHandler.Activity;
using System;
using System.Collections.Generic;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class ReadActionStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";

        protected const string WAIT_FOR_DEVICE_TO_READ = "WaitForDeviceToRead";

        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";

        protected const string IDENTIFY_DEVICE = "IdentifyDevice";

        protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";

        protected const string DETERMINE_FEATURE_TO_READ = "DetermineFeaturesToRead";

        protected const string READ_AOC_VALUE = "ReadAocValue";

        protected const string READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT = "ReadMinDimLevel1To10V";

        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";

        protected const string STOP = "Stop";

        /// <summary>
        /// The cancel target name comes from the shared PermanentReadWriteActionTransitionNames
        /// set; no state with this id is added to this machine.
        /// </summary>
        private static string CANCEL { get { return WorkflowActivities.PermanentReadWriteActionTransitionNames.CANCEL; } }

        public ActivitiesExecutor.StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage,
            bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new ActivitiesExecutor.StateMachine();

            // The first item is the Step enum member name matching flag 6 cast to Step, and the
            // second is empty. Enum.GetName returns null if the value matches no Step member.
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(Step), (Step)ConfigFlags.GetValue(6)), string.Empty);
            // ReadAocValue takes the same flag 6 value, and ReadLightLevel is cleared to null
            // before any read step runs.
            workflowStorage.ReadAocValue = ConfigFlags.GetValue(6);
            workflowStorage.ReadLightLevel = null;

            // Stop is the shutdown target and the only final state; unlike the other stop
            // activities in this folder, its wait flag comes from flag 6 being nonzero.
            stateMachine.ShutdownActivityId = STOP;
            stateMachine.AddTransition(STOP, new ActivitiesExecutor.Transition(
                new MultiOneBasicStopActivity(workflowStorage, ConfigFlags.GetValue(6) != 0)));

            stateMachine.StartActivityId = PREPARE_SYSTEM;
            // Preparation is the only activity here given waitForUserInput directly; a retry
            // outcome reruns it.
            stateMachine.AddTransition(PREPARE_SYSTEM, new ActivitiesExecutor.Transition(
                new PrepareBasicSystemActivity(workflowStorage, waitForUserInput)) {
                OnSuccess = WAIT_FOR_DEVICE_TO_READ, OnFailure = STOP, OnRetry = PREPARE_SYSTEM });

            // Besides success and failure, waiting for a device can end with a cancel outcome,
            // which leaves through the shared CANCEL name instead of Stop.
            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_READ, new ActivitiesExecutor.Transition(
                new WaitForDeviceToReadActivity(workflowStorage, ConfigFlags.GetValue(6) != 0))
                { OnSuccess = INITIALIZE_COMMUNICATION, OnCancel = CANCEL, OnFailure = STOP });

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new ActivitiesExecutor.Transition(
                new InitializeNfcCommunicationActivity(workflowStorage, ConfigFlags.GetValue(6) != 0))
                { OnSuccess = IDENTIFY_DEVICE, OnFailure = STOP });

            // Identification also receives ignoreWarnings and an application profile made by
            // casting config flag 3 to ApplicationProfile.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new ActivitiesExecutor.Transition(
                new IdentifyDeviceActivity(workflowStorage, ConfigFlags.GetValue(6) != 0, ignoreWarnings,
                    (ApplicationProfile)ConfigFlags.GetValue(3)))
                { OnSuccess = GET_DEVICE_PROPERTIES, OnFailure = STOP });

            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new ActivitiesExecutor.Transition(
                new GetDevicePropertiesActivity(workflowStorage, ConfigFlags.GetValue(6) != 0))
                { OnSuccess = DETERMINE_FEATURE_TO_READ, OnFailure = STOP });

            // Whatever this step decides, success always leads to ReadAocValue; the transitions
            // themselves never skip either read step.
            stateMachine.AddTransition(DETERMINE_FEATURE_TO_READ, new ActivitiesExecutor.Transition(
                new DetermineFeaturesToReadActivity(workflowStorage, ConfigFlags.GetValue(6) != 0))
                { OnSuccess = READ_AOC_VALUE, OnFailure = STOP });

            // The AOC read always comes before the minimum dim level read, and either one failing
            // jumps to Stop without passing through FinalizeCommunication.
            stateMachine.AddTransition(READ_AOC_VALUE, new ActivitiesExecutor.Transition(
                new ReadAocValueActivity(workflowStorage, ConfigFlags.GetValue(6) != 0))
                { OnSuccess = READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT, OnFailure = STOP });

            stateMachine.AddTransition(READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT, new ActivitiesExecutor.Transition(
                new ReadMinDimLevel1To10VActivity(workflowStorage, ConfigFlags.GetValue(6) != 0))
                { OnSuccess = FINALIZE_COMMUNICATION, OnFailure = STOP });            

            // Finalizing ends at Stop on both success and failure, so closing communication is the
            // last step before the run finishes.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new ActivitiesExecutor.Transition(
                new BasicReadFinalizeNfcCommunicationActivity(workflowStorage, ConfigFlags.GetValue(6) != 0))
                { OnSuccess = STOP, OnFailure = STOP });

            stateMachine.FinalActivitiesIds = new List<string>() { STOP };

            return stateMachine;
        }

        public void ModifyStateMachine(ActivitiesExecutor.StateMachine stateMachine,
            MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
