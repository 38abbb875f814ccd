/*
 * Reshapes a workflow state machine for the device configuration type stored in the workflow
 * storage, by removing activities and redirecting their transitions. Every activity identifier is
 * fetched from ResourceStrings by a numeric key, so the graph is described entirely in terms of
 * those lookups. The base factory's adjustments run first and the type-specific edits are layered
 * on top of them. Only the Normal configuration mode is edited, and only for the PublicViewer and
 * Scanner types.
 */
using ActivitiesExecutor;
using FeaturesHandler.Activity;
using WorkflowActivities.Storage;

internal class DeviceConfigurationModifier : WorkflowStateMachineFactory
{
    /// <summary>
    /// Supplies the base factory's CancelActivityId from the resource table; the lookup runs again
    /// on every read, with no caching here.
    /// </summary>
    protected override string CancelActivityId
    {
        get { return ResourceStrings.LookupString(30809); }
    }


    public override void ModifyStateMachine(ActivitiesExecutor.StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput) {

        // Base adjustments run first, so the removals and rewiring below act on the state machine
        // as the base left it.
        base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);

        // In any mode other than Normal, the state machine stays exactly as the base produced it.
        if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Normal) {
            return;
        }

        switch (workflowStorage.ConfigurationType) {
            // PublicViewer drops one activity and re-points the OnSuccess edges of three others;
            // no other outcome types are touched.
            case DeviceConfigurationType.PublicViewer:

                stateMachine.RemoveActivity(ResourceStrings.LookupString(30802));

                stateMachine.ModifyTransition(ResourceStrings.LookupString(30724), TransitionType.OnSuccess, ResourceStrings.LookupString(30742));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30827), TransitionType.OnSuccess, ResourceStrings.LookupString(30845));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30773), TransitionType.OnSuccess, ResourceStrings.LookupString(31194));

                break;

            // Scanner removes fifteen activities, then rebuilds a success path through the ones
            // that remain.
            case DeviceConfigurationType.Scanner:

                stateMachine.RemoveActivity(ResourceStrings.LookupString(30802));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(30742));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31191));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31068));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31077));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31026));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31451));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31108));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31125));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31206));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31222));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31401));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31308));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31466));
                stateMachine.RemoveActivity(ResourceStrings.LookupString(31366));

                stateMachine.ModifyTransition(ResourceStrings.LookupString(30724), TransitionType.OnSuccess, ResourceStrings.LookupString(31088));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30827), TransitionType.OnSuccess, ResourceStrings.LookupString(30845));

                // Activity 30981 gets a target for five outcome types. Its UnrecoverableError edge
                // points back to itself.
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30981), TransitionType.OnSuccess, ResourceStrings.LookupString(31391));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30981), TransitionType.OnFailure, ResourceStrings.LookupString(31159));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30981), TransitionType.DoItExternally, ResourceStrings.LookupString(31322));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30981), TransitionType.Timeout, ResourceStrings.LookupString(31194));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30981), TransitionType.UnrecoverableError, ResourceStrings.LookupString(30981));

                // Together with the UnrecoverableError edge from 31391 below, this forms the cycle
                // 31391 -> 30997 -> 30981 -> 31391.
                stateMachine.ModifyTransition(ResourceStrings.LookupString(30997), TransitionType.OnSuccess, ResourceStrings.LookupString(30981));

                // Resulting success chain: 30981 -> 31391 -> 31139 -> 30773 -> 31194. OnFailure
                // from 30981, 31391 and 31139 all lands on 31159.
                stateMachine.ModifyTransition(ResourceStrings.LookupString(31391), TransitionType.OnSuccess, ResourceStrings.LookupString(31139));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(31391), TransitionType.OnFailure, ResourceStrings.LookupString(31159));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(31391), TransitionType.UnrecoverableError, ResourceStrings.LookupString(30997));

                stateMachine.ModifyTransition(ResourceStrings.LookupString(31139), TransitionType.OnSuccess, ResourceStrings.LookupString(30773));
                stateMachine.ModifyTransition(ResourceStrings.LookupString(31139), TransitionType.OnFailure, ResourceStrings.LookupString(31159));
                // As with 30981, an unrecoverable error here targets the same activity again.
                stateMachine.ModifyTransition(ResourceStrings.LookupString(31139), TransitionType.UnrecoverableError, ResourceStrings.LookupString(31139));

                stateMachine.ModifyTransition(ResourceStrings.LookupString(30773), TransitionType.OnSuccess, ResourceStrings.LookupString(31194));

                break;

            // Any other configuration type keeps only the base adjustments.
            default:

                break;
        }
    }

}
