using System;

namespace ActivitiesExecutor
{
    public class ExecutorDoneEventArgs : EventArgs
    {
        /// <summary>
        /// The reason is fixed at construction and cannot change later.
        /// </summary>
        public ExecutorDoneEventArgs(ExecutionDone reason) => ExectionDoneReason = reason;

        public ExecutionDone ExectionDoneReason { get; private set;  }
    }
}
