namespace ActivitiesExecutor
{
    /// <summary>
    /// The kind of end an activity reports, and so the link a transition follows.
    /// </summary>
    public enum TransitionType
    {
        OnSuccess,
        OnBatchSuccess,
        OnFailure,
        OnCancel,
        OnSkip,
        OnRetry,
        DoItExternally,
        Timeout,
        UnrecoverableError
    }
}
