using System;
using System.Threading;
using System.Globalization;

using ActivitiesInterface;

namespace ActivitiesExecutor
{
    public abstract partial class Executor
    {
        /// <summary>
        /// One value per trace entry kind. InvokeLogging maps each to a tracer call, and any value
        /// without a case there throws.
        /// </summary>
        private enum LoggingPurpose { ActivityStarted, ActivityEndedWithSuccess, ActivityEndedWithFailure,
            ActivityEndedWithSkip, ActivityEndedWithRetry, ActivityEndedWithCancel, ActivityTerminated }

        private readonly StateMachine _stateMachine = null;
        private readonly ActivityTracer _activityTraceBuilder;

        private bool _terminating = false;

        private ActivityMetaData _currentActivityMetaData = null;

        protected Executor(StateMachine machineToExecute)
        {
            // A machine without a start activity is rejected here, because InvokeActivity
            // dereferences the current activity with no null check.
            if (machineToExecute.StartActivity == null)
                throw new ArgumentException(Strings.MessageR);

            _stateMachine = machineToExecute;
            _activityTraceBuilder = new ActivityTracer();
            _currentActivityMetaData = _stateMachine.StartActivity;
        }

        public event EventHandler<ExecutorDoneEventArgs> Done;

        public event EventHandler<LoggableEventArgs> LoggableEvent;

        /// <summary>
        /// One trace entry per line, joined with Environment.NewLine.
        /// </summary>
        public string ActivityTrace => string.Join(Environment.NewLine, _activityTraceBuilder.RecentActivity.ToArray());

        protected ExecutionDone ExecutionDone { get; set; }

        protected IActivity CurrentActivity => _currentActivityMetaData?.Activity;

        protected abstract void SetExecutionDoneReason();

        public void Start()
        {
            // Clears the trace so it only covers this run.
            _activityTraceBuilder.Reset();

            InvokeActivity();
        }

        public void Shutdown()
        {
            // The reason is set before terminating so the final activity keeps it instead of
            // calling SetExecutionDoneReason.
            ExecutionDone = ExecutionDone.Shutdown;

            InvokeTerminateOnCurrent();
        }

        public void Restart()
        {
            ExecutionDone = ExecutionDone.Restart;

            InvokeTerminateOnCurrent();
        }

        protected void InvokeLoggableEvent(string message, LoggableEventArgs.Levels level)
        {
            if (LoggableEvent != null)
            {
                var loggableEventArgs = new LoggableEventArgs(message, DateTime.Now, level);

                LoggableEvent(this, loggableEventArgs);
            }
        }

        private void InvokeActivity()
        {
            IActivity activity = CurrentActivity;

            // Handlers are attached before the thread starts, so a Done raised at once by Run is
            // not missed.
            InvokeBefore(activity);

            var message = string.Format(Strings.MessageQ, CurrentActivity.Name, _currentActivityMetaData.ActivityId);

            InvokeLogging(LoggingPurpose.ActivityStarted, message, LoggableEventArgs.Levels.Informational);

            // Each activity gets a fresh thread, and the next one is started from the Done
            // handler. When the machine has no culture, the invariant culture is used.
            var activityThread = new Thread(RunActivity)
            {
                Name = CurrentActivity.Name,
                CurrentCulture = _stateMachine.CurrentCultureInfo ?? CultureInfo.InvariantCulture,
                CurrentUICulture = _stateMachine.CurrentCultureInfo ?? CultureInfo.InvariantCulture
            };
            // Must be set before Start; it throws once the thread is running.
            activityThread.SetApartmentState(ApartmentState.STA);
            activityThread.Start();
        }

        private void InvokeTerminateOnCurrent()
        {
            // Does nothing once execution has finished, since InvokeAfter clears the current
            // activity.
            IActivity activity = CurrentActivity;

            if (activity != null)
            {
                // Set before Terminate so the Done it triggers is routed to the shutdown path
                // rather than to a transition.
                _terminating = true;

                CurrentActivity.Terminate();
            }
        }

        /// <summary>
        /// Handles the current activity's Done on whichever thread raises it.
        /// </summary>
        private void InvokeActivity(object sender, StateEventArgs activityState)
        {
            IActivity activity = CurrentActivity;

            // Detach first so that an activity reached again (for example on retry) is not
            // subscribed twice.
            InvokeCommon(activity);

            IMessagePurpose messagePurpose = activityState.Purpose;

            LogPurpose(messagePurpose);

            // Checked before the termination flag, so reaching a final activity always ends
            // execution.
            bool isEndActivity = _currentActivityMetaData.IsFinalActivity;

            if (isEndActivity)
            { 
                switch (ExecutionDone)
                {
                    case ExecutionDone.Restart:
                    case ExecutionDone.Shutdown:
                        break;

                    default:

                        SetExecutionDoneReason();
                        break;
                }

                InvokeAfter(activity);
                return;
            }

            // if activity was terminated via call to Terminate(), state machine should terminate itself
            if (_terminating) 
            {
                InvokeTerminateActivities();
                return;
            }

            // An "is" check also matches derived purpose types.
            if (messagePurpose is SuccessPurpose)
            {
                InvokeTransition(TransitionType.OnSuccess);
                return;
            }

            if (messagePurpose is BatchSuccessPurpose)
            { 
                InvokeTransition(TransitionType.OnBatchSuccess);
                return;
            }

            if (messagePurpose is FailurePurpose)
            {
                InvokeTransition(TransitionType.OnFailure);
                return;
            }

            if (messagePurpose is CancelPurpose)
            { 
                InvokeTransition(TransitionType.OnCancel);
                return;
            }

            if (messagePurpose is SkipPurpose)
            { 
                InvokeTransition(TransitionType.OnSkip);
                return;
            }

            if (messagePurpose is RetryPurpose)
            {
                InvokeTransition(TransitionType.OnRetry);
                return;
            }

            throw new InvalidOperationException(string.Format(Strings.MessageY, activityState.Purpose));
        }

        private void InvokeTransition(TransitionType transitionType)
        {
            // Captured before the current activity is replaced, so the error names the activity
            // the transition started from.
            IActivity activity = CurrentActivity;

            try
            {
                // An ArgumentException from the lookup means this activity has no transition of
                // this type.
                _currentActivityMetaData = _stateMachine.GetNextActivity(_currentActivityMetaData.ActivityId, transitionType);
            }
            catch (ArgumentException)
            {
                throw new InvalidOperationException(string.Format(Strings.InvalidTransition,
                    transitionType, activity.Name));
            }

            InvokeActivity();
        }

        private void InvokeTerminateActivities()
        {
            var shutdownActivityMetaData = _stateMachine.ShutdownActivity;

            // Without a shutdown activity, execution ends right away with the current outcome.
            if (shutdownActivityMetaData == null)
            {
                InvokeAfter(CurrentActivity);
                return;
            }

            _currentActivityMetaData = _stateMachine.ShutdownActivity;

            InvokeActivity();
        }

        private void InvokeLoggableEvent(object sender, LoggableEventArgs e)
        {
            InvokeLoggableEvent(e);
        }

        private void InvokeLoggableEvent(LoggableEventArgs e)
        {
            if (LoggableEvent == null)
                return;

            LoggableEvent(this, e);
        }

        private void InvokeCommon(IActivity activity)
        {
            activity.Done -= InvokeActivity;
            activity.LoggableEvent -= InvokeLoggableEvent;
        }

        private void InvokeBefore(IActivity activity)
        {
            activity.Done += InvokeActivity;
            activity.LoggableEvent += InvokeLoggableEvent;
        }

        private void InvokeAfter(IActivity activity)
        {
            // Cleared so a later Shutdown or Restart finds no activity and does nothing.
            _currentActivityMetaData = null;

            InvokeDone();
        }

        private void InvokeDone()
        {
            if (Done == null)
                return;

            Done(this, new ExecutorDoneEventArgs(ExecutionDone));
        }

        private void InvokeLogging(LoggingPurpose loggingPurpose, string message, LoggableEventArgs.Levels level)
        {
            InvokeLoggableEvent(message, level);

            // The trace is written against the current activity, so this must run before the
            // current activity changes.
            switch(loggingPurpose)
            {
                case LoggingPurpose.ActivityStarted:

                    _activityTraceBuilder.LogActivity(CurrentActivity, _currentActivityMetaData.ActivityId);
                    break;

                case LoggingPurpose.ActivityEndedWithSuccess:

                    _activityTraceBuilder.LogResult(CurrentActivity, ActivityTracer.ActivityOutcome.Success, _currentActivityMetaData.ActivityId);
                    break;

                case LoggingPurpose.ActivityEndedWithFailure:

                    _activityTraceBuilder.LogResult(CurrentActivity, ActivityTracer.ActivityOutcome.Failure, _currentActivityMetaData.ActivityId);
                    break;

                case LoggingPurpose.ActivityEndedWithCancel:

                    _activityTraceBuilder.LogResult(CurrentActivity, ActivityTracer.ActivityOutcome.Cancel, _currentActivityMetaData.ActivityId);
                    break;

                case LoggingPurpose.ActivityEndedWithSkip:

                    _activityTraceBuilder.LogResult(CurrentActivity, ActivityTracer.ActivityOutcome.Skip, _currentActivityMetaData.ActivityId);
                    break;

                case LoggingPurpose.ActivityEndedWithRetry:

                    _activityTraceBuilder.LogResult(CurrentActivity, ActivityTracer.ActivityOutcome.Retry, _currentActivityMetaData.ActivityId);
                    break;

                case LoggingPurpose.ActivityTerminated:

                    _activityTraceBuilder.LogResult(CurrentActivity, ActivityTracer.ActivityOutcome.Terminated, _currentActivityMetaData.ActivityId);
                    break;

                default:

                    throw new ArgumentException(Strings.MessageS);
            }
        }

        private void RunActivity()
        {
            CurrentActivity.Run();
        }
    }
}
