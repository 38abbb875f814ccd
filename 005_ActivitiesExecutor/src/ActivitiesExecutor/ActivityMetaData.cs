using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// This is a snapshot taken when the state machine builds it. IsFinalActivity does not change
    /// if the final list changes later.
    /// </summary>
    public class ActivityMetaData
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="activityId">The ActivityId</param>
        /// <param name="activity">The actual activity.</param>
        /// <param name="isFinalActivity">True if the activity is the final activity.</param>
        public ActivityMetaData(string activityId, IActivity activity, bool isFinalActivity)
        {
            ActivityId = activityId;
            Activity = activity;
            IsFinalActivity = isFinalActivity;
        }

        /// <summary>
        /// Get ActivityId.
        /// </summary>
        public string ActivityId { get; private set; }

        /// <summary>
        /// Get the Activity.
        /// </summary>
        public IActivity Activity { get; private set; }

        /// <summary>
        /// Flag to indicate whether the activity is a final activity.
        /// </summary>
        public bool IsFinalActivity { get; private set; }
    }
}
