/*
 * Drives a state machine of activities, running one activity at a time, each on a new STA thread,
 * and picks the next one from how the last one ended. Start resets the run and launches the start
 * activity. Each activity's Done event reaches OnDone, which unhooks it, logs the result, and then
 * either finishes, switches to the shutdown activity, or follows the transition that matches the
 * purpose type. Shutdown and Restart record a reason in ExecutionDone and terminate the running
 * activity through a flag that OnDone reads. Finishing clears the current activity and raises
 * Done.
 */
using ActivitiesInterface;
using System;
using System.Threading;

namespace ActivitiesExecutor
{
    public abstract partial class Executor
    {
        /// <summary>
        /// Shared by every step: the start, shutdown and next activities are all looked up here,
        /// the next one by activity id and transition type.
        /// </summary>
        private readonly StateMachine _stateMachine;
        /// <summary>
        /// Collects a start entry and a result entry for each activity run; reset by Start and read
        /// by ActivityTrace.
        /// </summary>
        private readonly ActivityLog _activityTraceBuilder;
        /// <summary>
        /// Set when a client shuts down or restarts, so OnDone takes the shutdown path instead of
        /// the normal transition; cleared by Start and before the shutdown activity runs.
        /// </summary>
        private bool _terminating;
        /// <summary>
        /// Metadata of the activity now running; it becomes null once execution finishes, which
        /// makes CurrentActivity null and Shutdown or Restart do nothing.
        /// </summary>
        private ActivityMetaData _currentActivityMetaData;

        //////////////////////////////////////////////////////////////////////
        // Public events
        //////////////////////////////////////////////////////////////////////
        public event EventHandler<ExecutorDoneEventArgs> Done;
        /// <summary>
        /// Relays messages both from the executor itself and from whichever activity is hooked.
        /// </summary>
        public event EventHandler<LoggableEventArgs> LoggableEvent;

        //////////////////////////////////////////////////////////////////////
        // Construction
        //////////////////////////////////////////////////////////////////////
        protected Executor(StateMachine machineToExecute)
        {
            // A machine without a start activity cannot run, so it is rejected here rather than at
            // Start.
            if (machineToExecute.StartActivity == null) {
                throw new ArgumentException(Strings.NoStartActivityMessage);
            }

            _stateMachine = machineToExecute;
            _activityTraceBuilder = new ActivityLog();
            _terminating = false;
            // Set here, so CurrentActivity already returns the start activity before Start is
            // called.
            _currentActivityMetaData = _stateMachine.StartActivity;
        }

        //////////////////////////////////////////////////////////////////////
        // Private methods and supporting types
        //////////////////////////////////////////////////////////////////////
        private void InternalStartActivity()
        {
            var activityToRun = CurrentActivity;
            // Hooked before the thread starts, so a Done raised as soon as Run begins still
            // reaches OnDone.
            HookActivityEvents(activityToRun);

            // Runs synchronously before the thread is created, so the started entry is recorded
            // before the activity runs.
            LogAndTrace(
                LoggingPurpose.ActivityStarted,
                string.Format(Strings.ActivityStartedMessage, CurrentActivity.Name, _currentActivityMetaData.ActivityId),
                LoggableEventArgs.Levels.Informational
                );

            // Each activity gets a fresh thread named after it, using the machine's culture or,
            // when that is null, the invariant culture.
            var executionThread = new Thread(() => StartActivityExecution(activityToRun)) {
                Name = CurrentActivity.Name,
                CurrentCulture = _stateMachine.CurrentCultureInfo ?? System.Globalization.CultureInfo.InvariantCulture,
                CurrentUICulture = _stateMachine.CurrentCultureInfo ?? System.Globalization.CultureInfo.InvariantCulture
            };
            // The apartment state must be set before the thread starts.
            executionThread.SetApartmentState(ApartmentState.STA);
            executionThread.Start();
        }

        private void InternalShutdownActivity(IActivity activity)
        {
            // With no current activity, for example after the run has finished, there is nothing
            // to terminate and the flag stays unchanged.
            if (activity != null) {
                // Set before Terminate so that the Done raised by the terminated activity is
                // routed to the shutdown path.
                _terminating = true;

                CurrentActivity.Terminate();
            }
        }

        //////////////////////////////////////////////////////////////////////
        // Event handlers

        private void OnDone(object sender, StateEventArgs activityState)
        {
            var executedActivity = CurrentActivity;
            // Unhooked first, so that if the same activity instance runs again its handlers are
            // attached only once.
            UnhookActivityEvents(executedActivity);

            LogOnActivityEnded(activityState.Purpose);

            // When the final activity has ended, the execution is done
            if (_currentActivityMetaData.IsFinalActivity) {
                // A reason already set by Shutdown or Restart is kept; otherwise the derived class
                // decides the reason.
                if (this.ExecutionDone != ExecutionDone.Restart &&
                    this.ExecutionDone != ExecutionDone.ShutdownByClient) {
                    SetExecutionDoneReason();
                }
                InvokeExecutorFinished();
                return;
            }

            // If the executor is being shut down we move to the shutdown
            // activity, otherwise we go ahead and move to the next state as
            // it should be
            if (_terminating) {
                // The final-activity check above comes first, so a terminated final activity ends
                // the run without the shutdown activity. Here the purpose the activity reported is
                // ignored.
                EndExecutionByShuttingDown();
                return;
            }

            // Each purpose type maps to one transition type; for example, a FailurePurpose follows
            // the OnFailure transition from the current activity id. Any other purpose throws.
            switch (activityState.Purpose) {
                case SuccessPurpose _:
                    MoveToTheNextActivity(TransitionType.OnSuccess);
                    return;

                case BatchSuccessPurpose _:
                    MoveToTheNextActivity(TransitionType.OnBatchSuccess);
                    return;

                case FailurePurpose _:
                    MoveToTheNextActivity(TransitionType.OnFailure);
                    return;

                case CancelPurpose _:
                    MoveToTheNextActivity(TransitionType.OnCancel);
                    return;

                case SkipPurpose _:
                    MoveToTheNextActivity(TransitionType.OnSkip);
                    return;

                case RetryPurpose _:
                    MoveToTheNextActivity(TransitionType.OnRetry);
                    return;

                default:
                    throw new InvalidOperationException(
                        string.Format(Strings.UnknownPurposeMessage, activityState.Purpose));
            }
        }

        private void MoveToTheNextActivity(TransitionType type)
        {
            // Kept before the metadata is replaced, so the error message names the activity that
            // just ended.
            var executedActivity = CurrentActivity;
            try {
                _currentActivityMetaData =
                    _stateMachine.GetNextActivity(_currentActivityMetaData.ActivityId, type);
            } catch (ArgumentException) {
                // The machine reports a missing transition with ArgumentException; it is rethrown
                // as InvalidOperationException naming the transition type and the activity.
                throw new InvalidOperationException(string.Format(
                    Strings.InvalidTransitionMessage, type, executedActivity.Name));
            }
            // The next activity starts on a new thread, while this call is still running inside
            // the previous activity's Done handler.
            InternalStartActivity();
        }

        private void EndExecutionByShuttingDown()
        {
            var activityMetaData = _stateMachine.ShutdownActivity;
            // Without a shutdown activity, the run ends at once.
            if (activityMetaData == null) {
                InvokeExecutorFinished();
            }
            else {
                // The terminated activity has been logged; the shutdown activity runs and ends
                // normally.
                _terminating = false;
                _currentActivityMetaData = _stateMachine.ShutdownActivity;
                InternalStartActivity();
            }
        }

        private void OnLoggableEvent(object sender, LoggableEventArgs e)
        {
            InvokeLoggableEvent(e);
        }

        private void InvokeLoggableEvent(LoggableEventArgs e)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            var loggableEvent = LoggableEvent;

            loggableEvent?.Invoke(this, e);
        }

        private void UnhookActivityEvents(IActivity activity)
        {
            activity.Done -= OnDone;
            activity.LoggableEvent -= OnLoggableEvent;
        }
        private void HookActivityEvents(IActivity activity)
        {
            activity.Done += OnDone;
            activity.LoggableEvent += OnLoggableEvent;
        }
        //////////////////////////////////////////////////////////////////////
        // Terminates execution and invokes the 'Done' event.
        private void InvokeExecutorFinished()
        {
            // Clear the execution data
            _currentActivityMetaData = null;

            // Notify any listeners that execution is done
            InvokeExecutorDoneEvent();
        }

        //////////////////////////////////////////////////////////////////////
        // Invoke the 'Done' event.
        private void InvokeExecutorDoneEvent()
        {
            // The 'Done' event should contain a reason as to why the executor
            // finished 
            EventHandler<ExecutorDoneEventArgs> handler = Done;

            // Handlers receive the ExecutionDone value current at this moment, for example Restart
            // after a client restart.
            handler?.Invoke(this, new ExecutorDoneEventArgs(this.ExecutionDone));
        }

        //////////////////////////////////////////////////////////////////////
        // The trace of the executed activities
        //////////////////////////////////////////////////////////////////////
        public string ActivityTrace
            => string.Join(Environment.NewLine, this._activityTraceBuilder.TraceEntries.ToArray());

        /// <summary>
        /// None after Start; set by Shutdown or Restart, or by SetExecutionDoneReason when the
        /// final activity ends without either.
        /// </summary>
        protected ExecutionDone ExecutionDone { get; set; }

        //////////////////////////////////////////////////////////////////////
        // Returns the current activity
        //////////////////////////////////////////////////////////////////////
        protected IActivity CurrentActivity => _currentActivityMetaData?.Activity;

        //////////////////////////////////////////////////////////////////////
        // Sets the reason for the execution being done
        //////////////////////////////////////////////////////////////////////
        protected abstract void SetExecutionDoneReason();

        //////////////////////////////////////////////////////////////////////
        // Public API
        //////////////////////////////////////////////////////////////////////
        public void Start()
        {
            // Each run begins at the start activity, with no shutdown or reason left from the last
            // one, and the trace cleared so ActivityTrace covers only this run.
            _currentActivityMetaData = _stateMachine.StartActivity;
            _terminating = false;
            this.ExecutionDone = ExecutionDone.None;
            _activityTraceBuilder.Reset();
            InternalStartActivity();
        }

        public void Shutdown()
        {
            // Recorded before terminating, so OnDone keeps this reason when the ending activity is
            // the final one.
            this.ExecutionDone = ExecutionDone.ShutdownByClient;
            InternalShutdownActivity(CurrentActivity);
        }

        public void Restart()
        {
            // Takes the same path as Shutdown; only the reason reported in Done differs.
            this.ExecutionDone = ExecutionDone.Restart;
            InternalShutdownActivity(CurrentActivity);
        }

        protected void InvokeLoggableEvent(string message, LoggableEventArgs.Levels level)
        {
            // Messages are stamped with the local time of the call, and no argument is built when
            // no one listens.
            if (LoggableEvent != null) {
                var arg = new LoggableEventArgs(message, DateTime.Now, level);
                LoggableEvent(this, arg);
            }
        }

        /// <summary>
        /// Selects which trace entry LogAndTrace records alongside a log message.
        /// </summary>
        private enum LoggingPurpose {
            ActivityStarted = 0,
            ActivityEndedWithSuccess = 1,
            ActivityEndedWithFailure = 2,
            ActivityEndedWithSkip = 3,
            ActivityEndedWithRetry = 4,
            ActivityEndedWithCancel = 5,
            ActivityTerminated = 6
        }
        /// <summary>
        /// Raises the message first, then adds a trace entry for the current activity and its id; a
        /// purpose outside the seven listed throws ArgumentException.
        /// </summary>
        private void LogAndTrace(LoggingPurpose loggingPurpose, string message, LoggableEventArgs.Levels level)
        {
            InvokeLoggableEvent(message, level);

            switch (loggingPurpose) {
                // Only a start records the activity itself; every other purpose records a result
                // for it.
                case LoggingPurpose.ActivityStarted: _activityTraceBuilder.LogActivity(CurrentActivity, _currentActivityMetaData.ActivityId); break;
                case LoggingPurpose.ActivityEndedWithSuccess: _activityTraceBuilder.LogResult(CurrentActivity, ActivityLog.ActivityResult.Success, _currentActivityMetaData.ActivityId); break;
                case LoggingPurpose.ActivityEndedWithFailure: _activityTraceBuilder.LogResult(CurrentActivity, ActivityLog.ActivityResult.Failure, _currentActivityMetaData.ActivityId); break;
                case LoggingPurpose.ActivityEndedWithCancel: _activityTraceBuilder.LogResult(CurrentActivity, ActivityLog.ActivityResult.Cancel, _currentActivityMetaData.ActivityId); break;
                case LoggingPurpose.ActivityEndedWithSkip: _activityTraceBuilder.LogResult(CurrentActivity, ActivityLog.ActivityResult.Skip, _currentActivityMetaData.ActivityId); break;
                case LoggingPurpose.ActivityEndedWithRetry: _activityTraceBuilder.LogResult(CurrentActivity, ActivityLog.ActivityResult.Retry, _currentActivityMetaData.ActivityId); break;
                case LoggingPurpose.ActivityTerminated: _activityTraceBuilder.LogResult(CurrentActivity, ActivityLog.ActivityResult.Terminated, _currentActivityMetaData.ActivityId); break;

                default: throw new ArgumentException(Strings.UnknownLoggingPurposeMessage);
            }
        }

        private void StartActivityExecution(IActivity activity)
        {
            // Runs on the activity's own thread, the activity it was started for even if the
            // current one has changed since. Completion is reported only through the activity's
            // Done event.
            activity.Run();
        }
    }
}
