using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// A snapshot taken when it is created. IsFinalActivity does not follow later changes to the
    /// final list.
    /// </summary>
    public class ActivityMetaData
    {
        public ActivityMetaData(string activityId, IActivity activity, bool isFinalActivity)
        {
            ActivityId = activityId;
            IsFinalActivity = isFinalActivity;
            Activity = activity;
        }

        public string ActivityId { get; private set; }

        public bool IsFinalActivity { get; private set; }

        public IActivity Activity { get; private set; }
    }
}
