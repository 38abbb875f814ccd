using System;
using System.Threading;
using ActivitiesInterface;
using DevLayer.Activity;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    /// <summary>
    /// An activity of a workflow: it does its work on the storage it shares with the others and
    /// ends by raising Done with the purpose its transitions expect. An error it does not expect
    /// ends it as a failure with its exit code.
    /// </summary>
    public abstract class WorkflowActivity : IActivity
    {
        private readonly ManualResetEvent _terminated = new ManualResetEvent(false);

        protected WorkflowActivity(WorkflowStorage storage, bool waitForUserInput)
        {
            Storage = storage;
            WaitForUserInput = waitForUserInput;
        }

        public event EventHandler<StateEventArgs> Done;

        public event EventHandler<LoggableEventArgs> LoggableEvent;

        public string Name => GetType().Name;

        protected WorkflowStorage Storage { get; }

        /// <summary>
        /// When set, an activity that needs the person asks and waits for the answer; otherwise
        /// it goes on by itself.
        /// </summary>
        protected bool WaitForUserInput { get; }

        /// <summary>
        /// The exit code of an error the activity does not expect.
        /// </summary>
        protected virtual ExitCode FailureExitCode => ExitCode.UnexpectedError;

        public void Run()
        {
            IMessagePurpose purpose;
            try
            {
                purpose = Execute();
            }
            catch (Exception exception)
            {
                purpose = Fail(FailureExitCode, exception.Message);
            }

            Done?.Invoke(this, new StateEventArgs(purpose));
        }

        public void Terminate()
        {
            _terminated.Set();
        }

        protected abstract IMessagePurpose Execute();

        protected void Log(string message, params object[] arguments)
        {
            LoggableEvent?.Invoke(this, new LoggableEventArgs(string.Format(message, arguments), DateTime.Now, LoggableEventArgs.Levels.Informational));
        }

        /// <summary>
        /// Records the error as the run's exit code and the device's result.
        /// </summary>
        protected IMessagePurpose Fail(ExitCode exitCode, string message, params object[] arguments)
        {
            Storage.LastExitCode = exitCode;
            Storage.LastErrorMessage = string.Format(message, arguments);
            Storage.ConfigurationResult = ConfigurationResult.Failed;
            Log(message, arguments);
            return new FailurePurpose();
        }

        /// <summary>
        /// Shows the step and waits for the person, or until done holds; Terminate ends the wait
        /// as a cancel.
        /// </summary>
        protected UserAction AskUser(Step step, string message, Func<bool> done = null) => Storage.AskUser(step, message, _terminated, done);

        /// <summary>
        /// Asks the person to set things right and try again: a cancel cancels, any other answer
        /// retries.
        /// </summary>
        protected IMessagePurpose AskToRetry(Step step, string message) =>
            AskUser(step, message) == UserAction.Cancel ? PurposeOf(UserAction.Cancel) : new RetryPurpose();

        /// <summary>
        /// The purpose that goes with the person's answer.
        /// </summary>
        protected IMessagePurpose PurposeOf(UserAction action)
        {
            switch (action)
            {
                case UserAction.Cancel:
                    Storage.ConfigurationResult = ConfigurationResult.Canceled;
                    return new CancelPurpose();
                case UserAction.Retry: return new RetryPurpose();
                case UserAction.Skip:
                    Storage.ConfigurationResult = ConfigurationResult.Skipped;
                    return new SkipPurpose();
                default: return new SuccessPurpose();
            }
        }
    }
}
