/*
 * Reshapes a production state machine after the base class has built it. When the storage's
 * configuration mode equals the first ConfigFlags value, it reroutes the menu-input configuration
 * step and the production resume writer, and removes the default-language step.
 */
using ActivitiesExecutor;
using FeaturesHandler;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

internal class ConfigurationStateMachineModifier : ProductionStateMachineFactory
{
	protected override string CancelActivityId => "ConfigureExecutingPhaseWithUserMenuInput";

	public override void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
	{
		// Base changes run first, so the reroutes below apply to the graph the base has already
		// adjusted.
		base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
		if ((int)workflowStorage.ConfigurationMode == ConfigFlags.GetValue(0))
		{
			stateMachine.ModifyTransition("ConfigureExecutingPhaseWithUserMenuInput", (TransitionType)ConfigFlags.GetValue(3), "ProcessRunningWithUserMenuInput");
			stateMachine.ModifyTransition("WriteProductionResume", (TransitionType)ConfigFlags.GetValue(3), "RecoverSystemConfiguration");
			stateMachine.RemoveActivity("ConfigureDefaultLanguage");
		}
	}
}
