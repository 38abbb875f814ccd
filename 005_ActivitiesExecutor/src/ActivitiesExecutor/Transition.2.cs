using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Container which holds the activity, its ID and the IDs of all the target activities for all possible transitions.
    /// </summary>
    public class Transition : ICloneable, IEquatable<Transition>
    {
        /// <summary>
        /// A missing key means that event has no target. Null and empty values are never stored, so
        /// the getters return null, not an empty string.
        /// </summary>
        private readonly Dictionary<TransitionType, string> _activityIds = new Dictionary<TransitionType, string>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity"></param>
        public Transition(IActivity activity)
        {
            // Activity is fixed for the life of the transition. Only the links can change.
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
        }

        /// <summary>
        /// The activity associated with this transition.
        /// </summary>
        public IActivity Activity { get; }

        /// <summary>
        /// Target activity id for transition type success.
        /// </summary>
        public string OnSuccess
        {
            get => GetActivityIdForTransition(TransitionType.Success);
            set => SetActivityIdForTransition(TransitionType.Success, value);
        }

        /// <summary>
        /// Target activity id for transition type BatchSuccess.
        /// </summary>
        public string OnBatchSuccess
        {
            get => GetActivityIdForTransition(TransitionType.BatchSuccess);
            set => SetActivityIdForTransition(TransitionType.BatchSuccess, value);
        }

        /// <summary>
        /// Target activity id for transition type Failure.
        /// </summary>
        public string OnFailure
        {
            get => GetActivityIdForTransition(TransitionType.Failure);
            set => SetActivityIdForTransition(TransitionType.Failure, value);
        }

        /// <summary>
        /// Target activity id for transition type Cancel.
        /// </summary>
        public string OnCancel
        {
            get => GetActivityIdForTransition(TransitionType.Cancel);
            set => SetActivityIdForTransition(TransitionType.Cancel, value);
        }

        /// <summary>
        /// Target activity id for transition type Skip.
        /// </summary>
        public string OnSkip
        {
            get => GetActivityIdForTransition(TransitionType.Skip);
            set => SetActivityIdForTransition(TransitionType.Skip, value);
        }

        /// <summary>
        /// Target activity id for transition type restart activity.
        /// </summary>
        public string OnRetry
        {
            // The property is named Retry, but it maps to TransitionType.RetryActivity.
            get => GetActivityIdForTransition(TransitionType.RetryActivity);
            set => SetActivityIdForTransition(TransitionType.RetryActivity, value);
        }

        /// <summary>
        /// Gets the target activity id for the specified transition.
        /// </summary>
        public string GetActivityIdForTransition(TransitionType transitionType)
        {
            if (_activityIds.TryGetValue(transitionType, out var activityId))
            {
                return activityId;
            }

            return null;
        }

        /// <summary>
        /// Sets the target activity id for the specified transition.
        /// </summary>
        public void SetActivityIdForTransition(TransitionType transitionType, string activityId)
        {
            // handle empty activity id for the current transition. 
            if (string.IsNullOrEmpty(activityId))
            {
                if (_activityIds.ContainsKey(transitionType))
                {
                    _activityIds.Remove(transitionType);
                }
            }
            else
            {
                // Setting a link overwrites any earlier target for the same event.
                _activityIds[transitionType] = activityId;
            }
        }

        /// <summary>
        /// ICloneable<see cref="ICloneable"/> implementation.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The links are copied, but the new transition shares the same activity object, not a
            // copy of it. Order: setting each link in turn here gives the clone its own map.
            return new Transition(Activity)
            {
                OnSuccess = OnSuccess,
                OnBatchSuccess = OnBatchSuccess,
                OnFailure = OnFailure,
                OnCancel = OnCancel,
                OnRetry = OnRetry,
                OnSkip = OnSkip
            };
        }

        /// <summary>
        /// IEquatable<see cref="IEquatable{T}"/> implementation.
        /// </summary>
        public bool Equals(Transition other)
        {
            if (other is null)
            {
                return false;
            }

            // Only the links are compared, in insertion order, and Activity is ignored. For
            // example, links set as Success then Failure do not equal the same links set as
            // Failure then Success.
            return _activityIds.SequenceEqual(other._activityIds);
        }
    }
}
