/*
 * Chooses, once at construction, the concrete factory that builds the command-line workflow. The
 * IdentifyOnly flag is checked first and the communication type in WorkflowStorage second.
 * GetStateMachine and ModifyStateMachine only forward to that factory, so both should receive the
 * same storage the choice was made from.
 */
using ActivitiesExecutor;
using CommLayerInterface;
using System.ComponentModel;
using WorkflowActivities.Storage;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    public class CliStateMachineFactory
    {
        /// <summary>
        /// Assigned exactly once in the constructor, on every path that does not throw.
        /// </summary>
        private readonly IAbstractStateMachineFactory _currentStateMachineFactory;

        /// <summary>
        /// IdentifyOnly overrides the link type; an identify-only run gets the short sequence even
        /// for DALI or NFC.
        /// </summary>
        public CliStateMachineFactory(WorkflowStorage workflowStorage)
        {
            if (workflowStorage.IdentifyOnly)
            {
                _currentStateMachineFactory = new IdentifyOnlyStateMachineFactory();
                return;
            }

            switch(workflowStorage.CommunicationType)
            {
                case CommType.CommTypeDali:
                    // DALI without a schedule file path (null or empty) uses the fixed-command
                    // sequence; any path selects the schedule sequence.
                    if(string.IsNullOrEmpty(workflowStorage.SchedulerFileLocation))
                    {
                        _currentStateMachineFactory = new DaliCliStateMachineFactory();
                    }
                    else 
                    {
                        _currentStateMachineFactory = new ScheduleStateMachineFactory();
                    }
                    break;

                // NFC always gets the NFC factory; the schedule file path is not consulted.
                case CommType.CommTypeNfcGs1:
                    _currentStateMachineFactory = new NfcCliStateMachineFactory();
                    break;

                // Any other type, such as OnlyHex, throws InvalidEnumArgumentException carrying
                // the numeric enum value, unless IdentifyOnly was set.
                default:
                    throw new InvalidEnumArgumentException(nameof(workflowStorage.CommunicationType),
                        (int)workflowStorage.CommunicationType,typeof(CommType));
            }
        }

        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            return _currentStateMachineFactory.GetStateMachine(workflowStorage, waitForUserInput, ignoreWarnings);
        }

        /// <summary>
        /// Pass the machine returned by GetStateMachine, because a factory may edit its existing
        /// transitions; the schedule factory, for example, redirects InitializeCommunication.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
            _currentStateMachineFactory.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        }
    }
}
