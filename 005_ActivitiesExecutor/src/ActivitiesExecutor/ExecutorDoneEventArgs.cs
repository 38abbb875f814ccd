using System;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Carries the reason execution ended to Done subscribers.
    /// </summary>
    public class ExecutorDoneEventArgs : EventArgs
    {
        /// <summary>
        /// The reason is fixed at construction and cannot change later.
        /// </summary>
        public ExecutorDoneEventArgs(ExecutionDone reason)
        {
            ExectionDoneReason = reason;
        }

        public ExecutionDone ExectionDoneReason { get; private set; }
    }
}
