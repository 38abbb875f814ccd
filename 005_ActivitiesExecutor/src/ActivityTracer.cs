using System;
using System.Collections.Generic;
using System.Globalization;

using ActivitiesExecutor;
using ActivitiesInterface;

internal class ActivityTracer
{
    private const int MAX_TRACE_LENGTH = 100;
    private readonly Queue<string> _activityTrace;
    private bool _clipped;

    public ActivityTracer()
    {
        _activityTrace = new Queue<string>();
        _clipped = false;
    }

    /// <summary>
    /// The Activity Trace.
    /// </summary>
    public List<string> RecentActivity
    {
        get
        {
            List<string> activityTrace = new List<string>();

            if (_clipped)
            {
                activityTrace.Add(Strings.MessageE);
            }

            // Each read builds a new list, so callers can't change the queue. With the notice
            // first, it can hold 101 entries.
            activityTrace.AddRange(_activityTrace);

            return activityTrace;
        }
    }

    public void Reset()
    {
        _activityTrace.Clear();
        _clipped = false;
    }

    public void LogResult(IActivity activity, ActivityOutcome result, string activityId)
    {
        string message;
        switch (result)
        {
            case ActivityOutcome.Success:
                message = Strings.MessageG;
                break;
            case ActivityOutcome.Failure:
                message = Strings.MessageF;
                break;
            case ActivityOutcome.Cancel:
                message = Strings.MessageH;
                break;
            // Retry, Skip, Terminated and Unknown all get this message.
            default:
                message = Strings.MessageI;
                break;
        }

        Trace(string.Format(Strings.MessageC, Now, activityId, message));
    }

    public void LogActivity(IActivity activity, string activityId)
    {
        Trace(string.Format(Strings.MessageD, Now, activityId));
    }

    private void Trace(string message)
    {
        _activityTrace.Enqueue(message);
        // Drops the oldest entries until at most 100 remain. Once anything is dropped, the clipped
        // flag stays set until Reset.
        while (_activityTrace.Count > MAX_TRACE_LENGTH)
        {
            _clipped = true;
            _activityTrace.Dequeue();
        }
    }

    /// <summary>
    /// Local time, formatted with the invariant culture so stamps don't vary by locale.
    /// </summary>
    private string Now => DateTime.Now.ToString(CultureInfo.InvariantCulture);

    public enum ActivityOutcome
    {
        Unknown = 0,
        Success,
        Failure,
        Cancel,
        Retry,
        Skip,
        Terminated
    }
}
