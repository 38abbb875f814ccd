/*
 * Chooses the concrete factory that builds the GUI workflow from the communication type, the
 * execution-done setting and the device configuration mode, then forwards GetStateMachine and
 * ModifyStateMachine to it. The checks run in order and the first match wins.
 */
using ActivitiesExecutor;
using CommLayerInterface;
using System;
using WorkflowActivities.Storage;
using Utility;

namespace StateMachineHandler.WorkflowGuiStateMachineFactories
{
    public class WorkflowStateMachineFactory
    {
        private readonly IAbstractStateMachineFactory _currentStateMachineFactory;

        public WorkflowStateMachineFactory(CommType commType,ExecutionDone executionDone,
            DeviceConfigurationMode deviceConfigurationMode)
        {
            // OnlyRestart or OnlyStop with no device configuration selects the feature-file
            // factory. OnlyHex is excluded here so that it still reaches the prepare-only check
            // below.
            if((executionDone == ExecutionDone.OnlyRestart || executionDone == ExecutionDone.OnlyStop)
                && deviceConfigurationMode == DeviceConfigurationMode.None && commType != CommType.OnlyHex)
            {
                _currentStateMachineFactory = new FeatureFileStateMachineFactory();
                return;
            }

            // OnlyHex selects the prepare-only factory, whatever executionDone and
            // deviceConfigurationMode are.
            if(commType == CommType.OnlyHex)
            {
                _currentStateMachineFactory = new PrepareOnlyStateMachineFactory();
                return;
            }

            switch (commType)
            {
                // Each guarded case must stay above its unguarded case, which would otherwise
                // match first. For example, DALI with mode None and an executionDone that is
                // neither OnlyRestart nor OnlyStop lands here.
                case CommType.CommTypeDali when deviceConfigurationMode == DeviceConfigurationMode.None:
                    _currentStateMachineFactory = new DeviceConfigurationModifier();
                    break;

                case CommType.CommTypeDali:
                    // global:: selects the class of the same name in the global namespace, not
                    // this wrapper class.
                    _currentStateMachineFactory = new global::WorkflowStateMachineFactory();
                    break;

                case CommType.CommTypeNfcGs1 when deviceConfigurationMode == DeviceConfigurationMode.None:
                    _currentStateMachineFactory = new ConfigurationStateMachineModifier();
                    break;

                case CommType.CommTypeNfcGs1:
                    _currentStateMachineFactory = new ProductionStateMachineFactory();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(commType), Strings.FileReadingGenericError);
            }
        }

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            return _currentStateMachineFactory.GetStateMachine(workflowStorage,waitForUserInput, ignoreWarnings);
        }

        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput) 
        {
            _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        }
    }
}
