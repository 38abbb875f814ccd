/*
 * Tests how StateMachine keeps its table of activity ids and transitions: adding entries,
 * resolving the start, final and shutdown ids, linking activities, removing them, and comparing
 * Transition objects. Each test builds a machine through the Machine helper, which wraps a Step
 * per id. No test runs an activity, so Step only has to satisfy IActivity. Errors are checked by
 * exception type and, where the wording matters, by the exact message.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using Xunit;

namespace Tests
{
    public class StateMachineTests
    {
        /// <summary>
        /// A do-nothing activity: its event accessors are empty, so any handler the machine
        /// attaches is discarded and Done is never raised.
        /// </summary>
        private class Step : IActivity
        {
            public string Name => "step";
            public event EventHandler<StateEventArgs> Done { add { } remove { } }
            public event EventHandler<LoggableEventArgs> LoggableEvent { add { } remove { } }
            public void Run() { }
            public void Terminate() { }
        }

        /// <summary>
        /// Adds one fresh Transition per id, in the given order; passing the same id twice would
        /// throw InvalidOperationException, as the duplicate check below shows.
        /// </summary>
        private static StateMachine Machine(params string[] ids)
        {
            var machine = new StateMachine();
            foreach (var id in ids)
            {
                machine.AddTransition(id, new Transition(new Step()));
            }
            return machine;
        }

        [Fact]
        public void AddTransitionRejectsMissingAndDuplicateIds()
        {
            var machine = Machine("A");

            // An empty id is rejected with ArgumentNullException, the same exception type as a
            // null transition, not ArgumentException.
            Assert.Throws<ArgumentNullException>(() => machine.AddTransition("", new Transition(new Step())));
            Assert.Throws<ArgumentNullException>(() => machine.AddTransition("B", null));
            var duplicate = Assert.Throws<InvalidOperationException>(() => machine.AddTransition("A", new Transition(new Step())));
            Assert.Equal("Activity 'A' is already added.", duplicate.Message);
        }

        [Fact]
        public void StartFinalAndShutdownIdsAreCheckedWhenTheyAreRead()
        {
            // Start and shutdown ids are stored without checks; an unset id reads as null, and an
            // unknown id only throws when the activity is read.
            var machine = Machine("A");
            Assert.Null(machine.StartActivity);
            Assert.Null(machine.ShutdownActivity);

            machine.StartActivityId = "X";
            // Assigning "X" succeeded; the lookup through StartActivity is what fails.
            var unknown = Assert.Throws<ArgumentException>(() => machine.StartActivity);
            Assert.Equal("Activity 'X' does not exist.", unknown.Message);
            machine.ShutdownActivityId = "Stop";
            Assert.Throws<ArgumentException>(() => machine.ShutdownActivity);

            machine.StartActivityId = "A";
            machine.FinalActivitiesIds = new List<string> { "Stop" };
            // "Stop" is added after FinalActivitiesIds was set and still reads as final, while "A"
            // is not in that list and reads as not final.
            machine.AddTransition("Stop", new Transition(new Step()));
            Assert.Equal("A", machine.StartActivity.ActivityId);
            Assert.False(machine.StartActivity.IsFinalActivity);
            Assert.True(machine.ShutdownActivity.IsFinalActivity);
        }

        [Fact]
        public void ModifyTransitionLinksOnlyExistingActivities()
        {
            var machine = Machine("A", "B");

            // Both the source and the target id must already be added; either one missing throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => machine.ModifyTransition("A", TransitionType.OnSuccess, "X"));
            Assert.Throws<ArgumentException>(() => machine.ModifyTransition("X", TransitionType.OnSuccess, "B"));
            machine.ModifyTransition("A", TransitionType.OnFailure, "B");

            Assert.Equal("B", machine.GetNextActivity("A", TransitionType.OnFailure).ActivityId);
            // A transition type that was never linked throws when it is looked up instead of
            // returning null.
            var missing = Assert.Throws<ArgumentException>(() => machine.GetNextActivity("A", TransitionType.OnSuccess));
            Assert.Equal("No OnSuccess transition is defined after activity 'A'.", missing.Message);
        }

        [Fact]
        public void RemoveActivityClearsTheLinksToIt()
        {
            var machine = Machine("A", "B");
            machine.ModifyTransition("A", TransitionType.OnSuccess, "B");
            machine.ModifyTransition("A", TransitionType.OnRetry, "B");
            machine.StartActivityId = "B";
            machine.FinalActivitiesIds = new List<string> { "B" };
            machine.ShutdownActivityId = "B";

            // Removing "B" also clears the start and shutdown ids and A's OnSuccess and OnRetry
            // links to it; a second removal of the same id throws because it is gone.
            machine.RemoveActivity("B");

            Assert.Null(machine.StartActivity);
            Assert.Null(machine.ShutdownActivity);

            Assert.Throws<ArgumentException>(() => machine.GetNextActivity("A", TransitionType.OnSuccess));
            Assert.Throws<ArgumentException>(() => machine.GetNextActivity("A", TransitionType.OnRetry));
            Assert.Throws<ArgumentException>(() => machine.RemoveActivity("B"));
        }

        [Fact]
        public void TransitionsWithTheSameTargetsAreEqualWhateverOrderTheyWereSetIn()
        {
            // Equality compares the target ids: the clone matches, but a transition that lacks the
            // OnSuccess target does not.
            var transition = new Transition(new Step()) { OnSkip = "B", OnSuccess = "C" };

            Assert.True(transition.Equals((Transition)transition.Clone()));
            Assert.False(transition.Equals(new Transition(new Step()) { OnSkip = "B" }));
        }
    }
}
