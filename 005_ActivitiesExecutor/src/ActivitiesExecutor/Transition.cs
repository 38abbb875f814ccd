/*
 * Holds one activity and, for each transition type, the id of the activity to go to next, kept in
 * a dictionary where a missing key means no target. The six named properties are read/write views
 * over that dictionary through the two id methods, so both routes see the same data. Clone gives
 * an independent target map that shares the same activity, and Equals compares target maps only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    public class Transition : ICloneable, IEquatable<Transition>
    {
        /// <summary>
        /// Only non-empty ids are ever stored here.
        /// </summary>
        private readonly Dictionary<TransitionType, string> _activityIds = new Dictionary<TransitionType, string>();

        public Transition(IActivity activity)
        {
            // A null activity throws, so Activity is never null.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            Activity = activity;
        }

        public IActivity Activity { get; }

        public string OnSuccess
        {
            get => GetActivityIdForTransition(TransitionType.OnSuccess);
            set => SetActivityIdForTransition(TransitionType.OnSuccess, value);
        }

        public string OnBatchSuccess
        {
            get => GetActivityIdForTransition(TransitionType.OnBatchSuccess);
            set => SetActivityIdForTransition(TransitionType.OnBatchSuccess, value);
        }

        public string OnFailure
        {
            get => GetActivityIdForTransition(TransitionType.OnFailure);
            set => SetActivityIdForTransition(TransitionType.OnFailure, value);
        }

        public string OnCancel
        {
            get => GetActivityIdForTransition(TransitionType.OnCancel);
            set => SetActivityIdForTransition(TransitionType.OnCancel, value);
        }

        public string OnSkip
        {
            get => GetActivityIdForTransition(TransitionType.OnSkip);
            set => SetActivityIdForTransition(TransitionType.OnSkip, value);
        }

        public string OnRetry
        {
            get => GetActivityIdForTransition(TransitionType.OnRetry);
            set => SetActivityIdForTransition(TransitionType.OnRetry, value);
        }

        /// <summary>
        /// Returns null for an unset type, which StateMachine.GetNextActivity treats as an invalid
        /// transition.
        /// </summary>
        public string GetActivityIdForTransition(TransitionType transitionType)
        {
            if (_activityIds.TryGetValue(transitionType, out var nextActivityId))
            {
                return nextActivityId;
            }

            return null;
        }

        public void SetActivityIdForTransition(TransitionType transitionType, string activityId)
        {
            // Null or empty clears the target: OnRetry = "" removes the retry target, and OnRetry
            // then reads null. Clearing a type that was never set does nothing.
            if (!string.IsNullOrEmpty(activityId))
            {
                _activityIds[transitionType] = activityId;
            }
            else if (_activityIds.ContainsKey(transitionType))
            {
                _activityIds.Remove(transitionType);
            }
        }

        public object Clone()
        {
            // The copy gets its own dictionary, so changing its targets leaves this one unchanged,
            // while the Activity reference is shared.
            var transition = new Transition(Activity)
            {
                OnSuccess = OnSuccess,
                OnBatchSuccess = OnBatchSuccess,
                OnFailure = OnFailure,
                OnCancel = OnCancel,
                OnRetry = OnRetry,
                OnSkip = OnSkip
            };

            return transition;
        }

        /// <summary>
        /// With equal counts, Except finding no pair of this map missing from the other means both
        /// hold the same type-to-id pairs. For example, {OnSuccess:B, OnFailure:C} equals
        /// {OnFailure:C, OnSuccess:B}.
        /// </summary>
        public bool Equals(Transition other)
        {
            if(other == null)
            {
                return false;
            }

            // Only targets are compared, in any order. Activity is ignored.
            return _activityIds.Count == other._activityIds.Count && !_activityIds.Except(other._activityIds).Any();
        }
    }
}
