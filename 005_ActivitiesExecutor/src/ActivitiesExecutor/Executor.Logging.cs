using ActivitiesInterface;

namespace ActivitiesExecutor
{
    public abstract partial class Executor
    {
        /// <summary>
        /// Logs the end of the current activity; runs while the metadata still names it. An
        /// activity ended by Terminate is logged as terminated, whatever purpose it reports.
        /// </summary>
        private void LogOnActivityEnded(IMessagePurpose purpose)
        {
            LoggingPurpose loggingPurpose;
            if (_terminating) {
                loggingPurpose = LoggingPurpose.ActivityTerminated;
            }
            else {
                switch (purpose) {
                    case SuccessPurpose _:
                    case BatchSuccessPurpose _: loggingPurpose = LoggingPurpose.ActivityEndedWithSuccess; break;
                    case FailurePurpose _: loggingPurpose = LoggingPurpose.ActivityEndedWithFailure; break;
                    case CancelPurpose _: loggingPurpose = LoggingPurpose.ActivityEndedWithCancel; break;
                    case SkipPurpose _: loggingPurpose = LoggingPurpose.ActivityEndedWithSkip; break;
                    case RetryPurpose _: loggingPurpose = LoggingPurpose.ActivityEndedWithRetry; break;
                    // An unknown purpose is reported by OnDone.
                    default: return;
                }
            }

            LogAndTrace(
                loggingPurpose,
                string.Format(Strings.ActivityEndedMessage, CurrentActivity.Name, _currentActivityMetaData.ActivityId, loggingPurpose),
                LoggableEventArgs.Levels.Informational);
        }
    }
}
