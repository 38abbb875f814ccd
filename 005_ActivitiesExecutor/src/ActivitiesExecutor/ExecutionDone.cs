namespace ActivitiesExecutor
{
    /// <summary>
    /// Why an executor finished: set by Shutdown or Restart, or by the executor's subclass when
    /// the final activity ends.
    /// </summary>
    public enum ExecutionDone
    {
        // The value before any reason is set; a plain WorkflowExecutor finishes with it.
        None,
        Initialize,
        PreSingleShot,
        SingleShot,
        OnlyRestart,
        OnlyStop,
        Restart,
        ShutdownByClient
    }
}
