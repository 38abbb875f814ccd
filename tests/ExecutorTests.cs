/*
 * Checks how the Executor runs a StateMachine whose activities only record themselves. Each
 * TestActivity adds its name to a shared list. It then ends at once with the purpose it was built
 * with or, without one, blocks until Terminate and ends with a cancel. RunToDone starts an
 * executor, lets the test act while it runs, and waits for Done. The tests cover routing by
 * purpose, Shutdown and Restart while an activity blocks, a second Start on the same executor, and
 * the start-activity check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ActivitiesExecutor;
using ActivitiesInterface;
using Xunit;

namespace Tests
{
    public class ExecutorTests
    {
        /// <summary>Ends with the purpose it is given, or waits for Terminate and then cancels.</summary>
        private class TestActivity : IActivity
        {
            /// <summary>
            /// Null makes Run block until Terminate and then report a cancel.
            /// </summary>
            private readonly IMessagePurpose _purpose;
            private readonly List<string> _runs;
            /// <summary>
            /// Set once Run has recorded the name, so a test knows the activity is inside Run
            /// before it calls Shutdown or Restart.
            /// </summary>
            public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
            /// <summary>
            /// A ManualResetEventSlim stays set once Terminate sets it, so any later Run of the
            /// same instance passes the wait at once.
            /// </summary>
            private readonly ManualResetEventSlim _terminated = new ManualResetEventSlim();

            public TestActivity(string name, List<string> runs, IMessagePurpose purpose = null)
            {
                Name = name;
                _runs = runs;
                _purpose = purpose;
            }

            public string Name { get; }
            public event EventHandler<StateEventArgs> Done;
            public event EventHandler<LoggableEventArgs> LoggableEvent;

            public void Run()
            {
                // Locked because the executor may run activities on a thread other than the
                // test's.
                lock (_runs) _runs.Add(Name);
                Started.Set();
                if (_purpose == null)
                {
                    _terminated.Wait();
                }
                // The message is just the activity's name, which the first test looks for among
                // the executor's messages.
                LoggableEvent?.Invoke(this, new LoggableEventArgs(Name, DateTime.Now, LoggableEventArgs.Levels.Informational));
                // Without a purpose the activity ends with a CancelPurpose, so the transition's
                // OnCancel decides where a terminated run goes next.
                Done?.Invoke(this, new StateEventArgs(_purpose ?? new CancelPurpose()));
            }

            public void Terminate() => _terminated.Set();
        }

        /// <summary>Sets its reason when the final activity ends, as 006's executors do.</summary>
        private class SingleShotExecutor : Executor
        {
            public SingleShotExecutor(StateMachine machine) : base(machine) { }

            /// <summary>
            /// The property and the enum share the name ExecutionDone; the right side is the enum
            /// member.
            /// </summary>
            protected override void SetExecutionDoneReason() => ExecutionDone = ExecutionDone.SingleShot;
        }

        private static ExecutionDone RunToDone(Executor executor, Action whileRunning = null)
        {
            var done = new ManualResetEventSlim();
            var reason = ExecutionDone.None;
            // Attached before Start, so a run that ends at once still sets the reason and the
            // event.
            executor.Done += (s, e) => { reason = e.ExecutionDoneReason; done.Set(); };
            executor.Start();
            // Runs on the test thread after Start returns, while the run goes on.
            whileRunning?.Invoke();
            // The ten-second bound makes a run that never ends fail the test with this message
            // instead of hanging it.
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), "the executor did not finish");
            return reason;
        }

        [Fact]
        public void RunsEachActivityByItsPurposeToTheFinalOneAndReportsTheSubclassReason()
        {
            var runs = new List<string>();
            var machine = new StateMachine();
            machine.AddTransition("A", new Transition(new TestActivity("A", runs, new SuccessPurpose())) { OnSuccess = "B" });
            // B ends with failure, so OnFailure leads to Stop, and Error, reachable only on B's
            // success, never runs.
            machine.AddTransition("B", new Transition(new TestActivity("B", runs, new FailurePurpose())) { OnSuccess = "Error", OnFailure = "Stop" });
            machine.AddTransition("Error", new Transition(new TestActivity("Error", runs, new SuccessPurpose())));
            machine.AddTransition("Stop", new Transition(new TestActivity("Stop", runs, new SuccessPurpose())));
            machine.StartActivityId = "A";
            machine.FinalActivitiesIds = new List<string> { "Stop" };
            var executor = new SingleShotExecutor(machine);
            var logged = new List<string>();
            executor.LoggableEvent += (s, e) => { lock (logged) logged.Add(e.Message); };

            Assert.Equal(ExecutionDone.SingleShot, RunToDone(executor));

            // A's success leads to B, and B's failure leads to Stop.
            Assert.Equal(new[] { "A", "B", "Stop" }, runs);
            Assert.Contains("B", logged);
            // StringSplitOptions.None keeps empty entries, so a trailing newline in the trace
            // would count as one of the six.
            var trace = executor.ActivityTrace.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(6, trace.Length);
            Assert.Contains("'B'", trace[3]);
            Assert.EndsWith("ended with failure.", trace[3]);
        }

        /// <summary>Wait, ended by its cancel, goes on to Next and then to Stop, the shutdown activity.</summary>
        private static StateMachine WaitNextStop(TestActivity waiting, List<string> runs)
        {
            var machine = new StateMachine();
            // Wait goes to Next on cancel as on success, so only a shutdown can keep Next from
            // following it.
            machine.AddTransition("Wait", new Transition(waiting) { OnSuccess = "Next", OnCancel = "Next" });
            machine.AddTransition("Next", new Transition(new TestActivity("Next", runs, new SuccessPurpose())) { OnSuccess = "Stop" });
            machine.AddTransition("Stop", new Transition(new TestActivity("Stop", runs, new SuccessPurpose())));
            machine.StartActivityId = "Wait";
            machine.FinalActivitiesIds = new List<string> { "Stop" };
            // Stop is both final and the shutdown activity, so both an ended run and a shut-down
            // run finish in it.
            machine.ShutdownActivityId = "Stop";
            return machine;
        }

        [Fact]
        public void ShutdownWhileAnActivityRunsEndsInTheShutdownActivity()
        {
            var runs = new List<string>();
            var waiting = new TestActivity("Wait", runs);
            var executor = new SingleShotExecutor(WaitNextStop(waiting, runs));
            var logged = new List<string>();
            executor.LoggableEvent += (s, e) => { lock (logged) logged.Add(e.Message); };

            var reason = RunToDone(executor, () =>
            {
                // Waiting for Started makes Shutdown land while Wait is blocked inside Run.
                Assert.True(waiting.Started.Wait(TimeSpan.FromSeconds(10)));
                executor.Shutdown();
            });

            Assert.Equal(ExecutionDone.ShutdownByClient, reason);
            // Next is absent: the executor is expected to terminate Wait and go to the shutdown
            // activity instead of following Wait's cancel.
            Assert.Equal(new[] { "Wait", "Stop" }, runs);
            Assert.Contains("Activity 'Wait' (Wait) ended: ActivityTerminated.", logged);
            Assert.Contains("Activity 'Stop' (Stop) ended: ActivityEndedWithSuccess.", logged);
        }

        [Fact]
        public void StartAfterARestartedRunRunsTheMachineAgainToItsOwnReason()
        {
            var runs = new List<string>();
            var waiting = new TestActivity("Wait", runs);
            var executor = new SingleShotExecutor(WaitNextStop(waiting, runs));

            // Restart while Wait blocks is expected to end the run with the Restart reason,
            // passing through Stop as a shutdown does.
            Assert.Equal(ExecutionDone.Restart, RunToDone(executor, () =>
            {
                Assert.True(waiting.Started.Wait(TimeSpan.FromSeconds(10)));
                executor.Restart();
            }));
            // The waiting activity has been terminated once, so this run goes on by its cancel.
            Assert.Equal(ExecutionDone.SingleShot, RunToDone(executor));

            // The first run gives Wait, Stop; the second, where Wait no longer blocks, gives Wait,
            // Next, Stop.
            Assert.Equal(new[] { "Wait", "Stop", "Wait", "Next", "Stop" }, runs);
        }

        [Fact]
        public void AMachineWithoutStartActivityIsRejected()
        {
            // No StartActivityId is set, so the constructor is expected to reject the machine
            // before any Start.
            var machine = new StateMachine();
            machine.AddTransition("A", new Transition(new TestActivity("A", new List<string>(), new SuccessPurpose())));

            var error = Assert.Throws<ArgumentException>(() => new SingleShotExecutor(machine));
            Assert.Equal("The state machine has no start activity.", error.Message);
        }
    }
}
