/*
 * Builds a two-activity state machine that runs system preparation and then stops, whatever the
 * outcome. The modify step only sets the machine's culture from the stored language.
 */
using System.Collections.Generic;
using System.Globalization;
using ActivitiesExecutor;
using StateMachineHandler;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

internal class PrepareOnlyStateMachineFactory : IAbstractStateMachineFactory
{
	private const string PREPARE_SYSTEM = "PrepareSystem";

	private const string STOP = "Stop";

	public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
	{
		StateMachine stateMachine = new StateMachine();
		// Success and failure both lead to Stop, so a failed preparation still reaches the
		// shutdown activity.
		stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
		{
			OnSuccess = STOP,
			OnFailure = STOP
		});
		stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));
		stateMachine.StartActivityId = PREPARE_SYSTEM;
		// Stop is the sole final activity and also the shutdown activity.
		stateMachine.FinalActivitiesIds = new List<string>
		{
			STOP
		};
		stateMachine.ShutdownActivityId = STOP;
		return stateMachine;
	}

	public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
	{
		// A null or empty language falls back to the invariant culture; otherwise the stored name
		// is turned into a specific culture.
		stateMachine.CurrentCultureInfo = (string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? CultureInfo.InvariantCulture : CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage));
	}
}
