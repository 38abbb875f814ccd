namespace ActivitiesInterface
{
    /// <summary>
    /// The answer a user gives on a page of the workflow.
    /// </summary>
    public enum UserAction
    {
        Continue,
        Cancel,
        Retry,
        Skip
    }
}
