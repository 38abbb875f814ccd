using System;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Carries the reason execution ended to Done subscribers.
    /// </summary>
    public class ExecutorDoneEventArgs : EventArgs
    {
        public ExecutorDoneEventArgs(ExecutionDone reason)
        {
            ExectionDoneReason = reason;
        }

        public ExecutionDone ExectionDoneReason { get; private set; }
    }
}
