/*
 * Carries the ExecutionDone reason, fixed at construction, to handlers of the executor's Done
 * event.
 */
using System;

namespace ActivitiesExecutor
{
    public class ExecutorDoneEventArgs : EventArgs
    {
        public ExecutorDoneEventArgs(ExecutionDone reason)
        {
            ExecutionDoneReason = reason;
        }

        public ExecutionDone ExecutionDoneReason { get; private set; }
    }
}
