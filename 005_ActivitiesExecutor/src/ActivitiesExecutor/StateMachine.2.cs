using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Holds the activities of a workflow, keyed by id, together with the start, final and shutdown
    /// ids. Each setter checks its id against the activities already added, so add transitions
    /// first, then set the start and final ids, and set the shutdown id last.
    /// </summary>
    public class StateMachine : IEquatable<StateMachine>
    {
        /// <summary>
        /// Keys are never null or empty because AddTransition rejects them. Enumeration order
        /// follows insertion, and Equals depends on that order.
        /// </summary>
        private readonly Dictionary<string, Transition> _transitions;
        private string _startActivityId;
        private List<string> _finalActivitiesIds;
        private string _shutdownActivityId;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public StateMachine()
        {
            _transitions = new Dictionary<string, Transition>();
            _finalActivitiesIds = new List<string>();
            _startActivityId = string.Empty;
            _shutdownActivityId = string.Empty;
        }

        /// <summary>
        /// Start ActivityId
        /// </summary>
        public string StartActivityId
        {
            set
            {
                // A null value makes ContainsKey throw ArgumentNullException. An empty value is
                // never a key, so it fails here with ArgumentException.
                if (!_transitions.ContainsKey(value))
                {
                    throw new ArgumentException(string.Format(Strings.ActivityNotFound, value));
                }
                _startActivityId = value;
            }
        }

        /// <summary>
        /// gets the start activity
        /// </summary>
        public ActivityMetaData StartActivity
        {
            get
            {
                // Until a start id is set, this returns null instead of throwing.
                if (string.IsNullOrEmpty(_startActivityId))
                {
                    return null;
                }
                // The flag is worked out on every read, so it reflects the final list as it is
                // now.
                var isFinalActivity = _finalActivitiesIds.Contains(_startActivityId);
                return new ActivityMetaData(_startActivityId, GetTransition(_startActivityId).Activity, isFinalActivity);
            }
        }

        /// <summary>
        /// A list of activity ids which are final activities
        /// </summary>
        public List<string> FinalActivitiesIds
        {
            set
            {
                // An empty list is accepted and means no activity is final.
                if (value is null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // All ids are checked before anything is stored, so a bad id leaves the previous
                // list in place. Duplicate ids pass the check.
                foreach (var activityId in value)
                {
                    if (!_transitions.ContainsKey(activityId))
                    {
                        throw new ArgumentException(string.Format(Strings.ActivityNotFound, activityId));
                    }
                }
                // The caller's list is stored by reference, so later changes the caller makes to
                // it bypass the check above. Set this before ShutdownActivityId, which checks
                // against it.
                _finalActivitiesIds = value;
            }
        }

        /// <summary>
        /// Activity id for shutdown activity
        /// </summary>
        public string ShutdownActivityId
        {
            set
            {
                // An empty string is not rejected here. It is only refused if no final id is
                // empty, and the final ids must already exist as activities.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // final activity ids should have the shutdown activity as well.
                if (!_finalActivitiesIds.Contains(value))
                {
                    throw new ArgumentException(Strings.ShutdownNotFinal);
                }
                _shutdownActivityId = value;
            }
        }

        /// <summary>
        /// gets the shutdown activity.
        /// </summary>
        public ActivityMetaData ShutdownActivity
        {
            get
            {
                if (string.IsNullOrEmpty(_shutdownActivityId))
                {
                    return null;
                }
                var isFinalActivity = _finalActivitiesIds.Contains(_shutdownActivityId);
                return new ActivityMetaData(_shutdownActivityId, GetTransition(_shutdownActivityId).Activity, isFinalActivity);
            }
        }

        /// <summary>
        /// Culture Info to use
        /// </summary>
        public CultureInfo CurrentCultureInfo { get; set; }

        /// <summary>
        /// Returns underlying data structure
        /// </summary>
        [Obsolete]
        internal Dictionary<string, Transition> Transitions => _transitions;

        /// <summary>
        /// Add a transition for an activity.
        /// </summary>
        /// <param name="activityId">Id of the activity for which the transition is being added.</param>
        /// <param name="transition">The transition.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public void AddTransition(string activityId, Transition transition)
        {
            // An empty id is reported as ArgumentNullException, like null.
            if (string.IsNullOrEmpty(activityId))
            {
                throw new ArgumentNullException(nameof(activityId));
            }

            if (transition == null)
            {
                throw new ArgumentNullException(nameof(transition));
            }

            // adding an already added activity id is an error.
            if (_transitions.ContainsKey(activityId))
            {
                throw new InvalidOperationException(string.Format(Strings.DuplicateActivity, activityId));
            }
            _transitions.Add(activityId, transition);
        }

        /// <summary>
        /// Modify activities in a transition.
        /// </summary>
        /// <param name="currentActivityId">The id of the current activity</param>
        /// <param name="transitionType">Type of transition to modify</param>
        /// <param name="targetActivityId">Updated activity id for the transition</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public void ModifyTransition(string currentActivityId, TransitionType transitionType, string targetActivityId)
        {
            if (string.IsNullOrEmpty(currentActivityId))
            {
                throw new ArgumentNullException(nameof(currentActivityId));
            }

            // Clearing a link is not possible through this method. Use the On* setters on the
            // transition, which accept null.
            if (string.IsNullOrEmpty(targetActivityId))
            {
                throw new ArgumentNullException(nameof(targetActivityId));
            }
            // missing activity id while modifying transition is an error.
            if (!_transitions.ContainsKey(currentActivityId))
            {
                throw new ArgumentException(string.Format(Strings.ActivityNotFound, currentActivityId));
            }

            // The target must already exist, so both ends of the link have to be added before they
            // are linked.
            if (!_transitions.ContainsKey(targetActivityId))
            {
                throw new ArgumentException(string.Format(Strings.ActivityNotFound, targetActivityId));
            }

            var transition = GetTransition(currentActivityId);
            transition.SetActivityIdForTransition(transitionType, targetActivityId);
        }

        /// <summary>
        /// Removes the activity itself and all transitions referring to this activity.
        /// </summary>
        /// <param name="activityId">The Id of the activity.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public void RemoveActivity(string activityId)
        {
            if (string.IsNullOrEmpty(activityId))
            {
                throw new ArgumentNullException(nameof(activityId));
            }

            // missing activity id while removing activity is an error.
            if (!_transitions.ContainsKey(activityId))
            {
                throw new ArgumentException(string.Format(Strings.ActivityNotFound, activityId));
            }

            // The activity is removed first so the sweep below skips its own transition. Any link
            // it had to itself goes away with it.
            _transitions.Remove(activityId);
            
            // remove all transitions which refer to the removed activity.
            foreach (var transition in _transitions.Values)
            {
                if (transition.OnSuccess == activityId)
                {
                    // Assigning null removes the key from the transition's map, so a later
                    // GetNextActivity for that event throws instead of returning a removed id.
                    transition.OnSuccess = null;
                }
                if (transition.OnBatchSuccess == activityId)
                {
                    transition.OnBatchSuccess = null;
                }
                if (transition.OnFailure == activityId)
                {
                    transition.OnFailure = null;
                }
                if (transition.OnSkip == activityId)
                {
                    transition.OnSkip = null;
                }
                if (transition.OnRetry == activityId)
                {
                    transition.OnRetry = null;
                }
                if (transition.OnCancel == activityId)
                {
                    transition.OnCancel = null;
                }
            }
        }

        /// <summary>
        /// Get next activity
        /// </summary>
        /// <param name="currentActivityId">ActivityId for which the next activity needs to be found.</param>
        /// <param name="transitionType">The transition event.</param>
        /// <returns>ActivityMetaData</returns>
        public ActivityMetaData GetNextActivity(string currentActivityId, TransitionType transitionType)
        {
            // An unknown current id throws ArgumentException. A null id throws
            // ArgumentNullException from the dictionary lookup.
            var currentTransition = GetTransition(currentActivityId);

            var activityId = currentTransition.GetActivityIdForTransition(transitionType);

            // A missing link for this event is an error, not an end of the workflow. Callers
            // detect the end through IsFinalActivity.
            if (string.IsNullOrEmpty(activityId))
            {
                throw new ArgumentException(string.Format(Strings.InvalidTransition, transitionType, currentActivityId));
            }

            // A target set through ModifyTransition was checked when it was set. This lookup still
            // throws if the target has since been removed.
            var nextTransition = GetTransition(activityId);
            var isFinalActivity = _finalActivitiesIds.Contains(activityId);
            return new ActivityMetaData(activityId, nextTransition.Activity, isFinalActivity);
        }

        /// <summary>
        /// IEquatable<see cref="IEquatable{T}"/> implementation.
        /// </summary>
        public bool Equals(StateMachine other)
        {
            if (other is null)
            {
                return false;
            }

            var comparer = new TransitionPairComparer();
            // Both dictionaries are compared in enumeration order, and the final ids in list
            // order. For example, two machines holding the same activities added in a different
            // order are not equal. CurrentCultureInfo is not compared.
            return _transitions.SequenceEqual(other._transitions, comparer) && _startActivityId == other._startActivityId
                                                                           && _finalActivitiesIds.SequenceEqual(other._finalActivitiesIds)
                                                                           && _shutdownActivityId == other._shutdownActivityId;
        }

        private Transition GetTransition(string activityId)
        {
            if (_transitions.TryGetValue(activityId, out var currentTransition))
            {
                return currentTransition;
            }
            throw new ArgumentException(string.Format(Strings.ActivityNotFound, activityId));
        }

        // Equivalence comparer for comparing individual transitions 
        private class TransitionPairComparer : IEqualityComparer<KeyValuePair<string, Transition>>
        {
            /// <summary>
            /// Keys are compared by value, using ordinal string equality. Transitions are compared
            /// by their links only, so a pair holding different activity objects can still match.
            /// </summary>
            public bool Equals(KeyValuePair<string, Transition> x, KeyValuePair<string, Transition> y)
            {
                if (x.Key.Equals(y.Key))
                {
                    return x.Value.Equals(y.Value);
                }

                return false;
            }

            public int GetHashCode(KeyValuePair<string, Transition> obj)
            {
                return obj.Key == null ? 0 : obj.Key.GetHashCode();
            }
        }
    }
}
