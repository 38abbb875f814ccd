/*
 * Keeps a bounded in-memory trace of activity start and result entries, each stamped with the
 * local time in invariant-culture format. Trace appends entries and evicts the oldest past the
 * cap, remembering that eviction happened. TraceEntries returns a fresh copy, led by a clipped
 * notice when needed, and Reset clears both.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Stores the workflow trace, which includes the sequence of activity completions with its results.
/// </summary>
internal class ActivityLog
{
	/// <summary>
	/// Once a 101st entry is added, the oldest one is dropped.
	/// </summary>
	const int
		MAX_TRACE_LENGTH = 100;

	public enum ActivityResult
	{
		Unknown,
		Success,
		Failure,
		Cancel,
		Retry,
		Skip,
		Terminated
	}

	readonly Queue<string>
		_activityTrace;

	bool
		_clipped;

	public ActivityLog()
	{
		_activityTrace = new Queue<string>();
		_clipped = false;
	}

	public List<string> TraceEntries
	{
		get
		{
			List<string> traces = new List<string>();

			// The notice is added only to the returned copy, so it never counts toward the cap.
			if (_clipped)
			{
				traces.Add(Strings.TraceClippedNotice);
			}

			traces.AddRange(_activityTrace);

			return traces;
		}
	}

	/// <summary>
	/// Clears the trace.
	/// </summary>
	public void Reset()
	{
		_activityTrace.Clear();
		_clipped = false;
	}

	public void LogResult(IActivity activity, ActivityResult result, string activityId)
	{
		string
			message;

		switch (result)
		{
			case ActivityResult.Success:
				message = Strings.SuccessResultText;
				break;

			case ActivityResult.Failure:
				message = Strings.FailureResultText;
				break;

			case ActivityResult.Cancel:
				message = Strings.CancelResultText;
				break;

			// Unknown, Retry, Skip and Terminated all get the same generic text.
			default:
				message = Strings.OtherResultText;
				break;
		}

		Trace(String.Format(Strings.TraceResultEntry, Now(), activityId, message));
	}

	public void LogActivity(IActivity activity, string activityId)
	{
		Trace(String.Format(Strings.TraceStartEntry, Now(), activityId));
	}

	void Trace(string message)
	{
		_activityTrace.Enqueue(message);

		while (_activityTrace.Count > MAX_TRACE_LENGTH)
		{
			// The flag stays set until Reset, even if later entries never overflow.
			_clipped = true;

			_activityTrace.Dequeue();
		}
	}

	private string Now()
	{
		return DateTime.Now.ToString(CultureInfo.InvariantCulture);
	}
}
