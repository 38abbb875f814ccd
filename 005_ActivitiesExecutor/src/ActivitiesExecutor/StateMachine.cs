/*
 * Keeps a workflow graph of activities keyed by id. Each id has a Transition naming the next
 * activity for each transition type, and the graph also holds the start id, a list of final ids
 * and a shutdown id. Callers build it with AddTransition, wire or rewire targets with
 * ModifyTransition, and then walk it by reading StartActivity and calling GetNextActivity with the
 * current id and the outcome. Each read builds a fresh ActivityMetaData whose final flag comes
 * from the final list at that moment. RemoveActivity keeps the graph consistent by dropping every
 * reference to a removed id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Activities are keyed by id. Start, final and shutdown ids may be set before or after their
    /// activities are added; StartActivity and ShutdownActivity check them when they are read.
    /// </summary>
    public class StateMachine : IEquatable<StateMachine>
    {
        /// <summary>
        /// Maps an activity id to its Transition; the key is the only place the id is held, since a
        /// Transition stores just its activity and its target ids.
        /// </summary>
        private readonly Dictionary<string, Transition> _transitions;

        /// <summary>
        /// Empty means no start activity, so StartActivity returns null.
        /// </summary>
        private string _startActivityId;

        /// <summary>
        /// Membership alone sets the final flag in every ActivityMetaData built here, but Equals
        /// also compares the order of this list.
        /// </summary>
        private List<string> _finalActivitiesIds;

        /// <summary>
        /// Empty means no shutdown activity; RemoveActivity resets it to empty when that activity
        /// goes.
        /// </summary>
        private string _shutdownActivityId;

        public StateMachine()
        {
            _transitions = new Dictionary<string, Transition>();
            _startActivityId = string.Empty;
            _finalActivitiesIds = new List<string>();
            _shutdownActivityId = string.Empty;
        }

        /// <summary>
        /// Write-only; null is accepted and, like empty, makes StartActivity return null.
        /// </summary>
        public string StartActivityId
        {
            set
            {
                // The id may name an activity that is added later; StartActivity checks it.
                _startActivityId = value;
            }
        }

        public ActivityMetaData StartActivity
        {
            get
            {
                if (string.IsNullOrEmpty(_startActivityId))
                {
                    return null;
                }

                // The start activity may itself be final, which gives a one-step run.
                var isFinalActivity = _finalActivitiesIds.Contains(_startActivityId);

                // A non-empty id that was never added is not caught above; GetTransition throws
                // ArgumentException for it here.
                return new ActivityMetaData(_startActivityId, GetTransition(_startActivityId).Activity,
                    isFinalActivity);
            }
        }

        public List<string> FinalActivitiesIds
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // The given list is stored itself, not copied, so the caller and RemoveActivity
                // act on the same list; an empty list means no activity is final.
                _finalActivitiesIds = value;
            }
        }

        public string ShutdownActivityId
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Whether it is final is checked when ShutdownActivity is read.
                _shutdownActivityId = value;
            }
        }

        public ActivityMetaData ShutdownActivity
        {
            get
            {
                if (string.IsNullOrEmpty(_shutdownActivityId))
                {
                    return null;
                }

                // Shutdown must be in the final list.
                if (_finalActivitiesIds.Contains(_shutdownActivityId) == false)
                {
                    throw new ArgumentException(Strings.ShutdownNotFinalMessage);
                }

                // Always true at this point, since the check above throws otherwise.
                var isFinalActivity = _finalActivitiesIds.Contains(_shutdownActivityId);

                return new ActivityMetaData(_shutdownActivityId, GetTransition(_shutdownActivityId).Activity,
                    isFinalActivity);
            }
        }

        public CultureInfo CurrentCultureInfo { get; set; }

        [Obsolete]
        internal Dictionary<string, Transition> Transitions => _transitions;
        
        /// <summary>
        /// Stores the given Transition object itself, so later changes made through
        /// ModifyTransition or RemoveActivity are visible to whoever created it. Its target ids are
        /// not checked against existing activities, and an empty id also throws
        /// ArgumentNullException because IsNullOrEmpty covers both cases.
        /// </summary>
        public void AddTransition(string activityId, Transition transition)
        {
            if (string.IsNullOrEmpty(activityId))
            {
                throw new ArgumentNullException(nameof(activityId));
            }

            if (transition == null)
            {
                throw new ArgumentNullException(nameof(transition));
            }

            // A repeated id throws InvalidOperationException and leaves the existing entry
            // unchanged.
            if (_transitions.ContainsKey(activityId))
            {
                throw new InvalidOperationException(string.Format(Strings.DuplicateActivityMessage,
                    activityId));
            }

            _transitions.Add(activityId, transition);
        }

        /// <summary>
        /// Unlike AddTransition, both ids must already exist, and the target is overwritten in
        /// place on the stored Transition. An empty target is rejected, so this cannot clear a
        /// target; only RemoveActivity clears them.
        /// </summary>
        public void ModifyTransition(string currentActivityId, TransitionType transitionType, string targetActivityId)
        {
            if (string.IsNullOrEmpty(currentActivityId))
            {
                throw new ArgumentNullException(nameof(currentActivityId));
            }

            if (string.IsNullOrEmpty(targetActivityId))
            {
                throw new ArgumentNullException(nameof(targetActivityId));
            }

            if (_transitions.ContainsKey(currentActivityId) == false)
            {
                throw new ArgumentException(string.Format(Strings.ActivityNotFoundMessage, currentActivityId));
            }

            if (_transitions.ContainsKey(targetActivityId) == false)
            {
                throw new ArgumentException(string.Format(Strings.ActivityNotFoundMessage, targetActivityId));
            }

            var transition = GetTransition(currentActivityId);
            transition.SetActivityIdForTransition(transitionType, targetActivityId);
        }

        public void RemoveActivity(string activityId)
        {
            if (string.IsNullOrEmpty(activityId))
            {
                throw new ArgumentNullException(nameof(activityId));
            }

            if (_transitions.ContainsKey(activityId) == false)
            {
                throw new ArgumentException(string.Format(Strings.ActivityNotFoundMessage, activityId));
            }

            // The entry is removed first, then every reference to it is cleared. No remaining
            // transition names the removed id, so GetNextActivity reports an invalid transition
            // rather than a missing activity; a removed start or shutdown reads as unset.
            _transitions.Remove(activityId);
            _finalActivitiesIds.Remove(activityId);

            if (_startActivityId == activityId)
            {
                _startActivityId = string.Empty;
            }

            if (_shutdownActivityId == activityId)
            {
                _shutdownActivityId = string.Empty;
            }

            // Assigning null goes through SetActivityIdForTransition, which deletes the entry, so
            // the source then has no target of that type.
            foreach (var transition in _transitions.Values)
            {
                if (transition.OnSuccess == activityId)
                {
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
        /// Example: if A has OnFailure set to B and B is in the final list, GetNextActivity("A",
        /// OnFailure) returns B, B's activity and true. If A has no OnRetry target, asking for
        /// OnRetry throws ArgumentException naming the type and A.
        /// </summary>
        public ActivityMetaData GetNextActivity(string currentActivityId, TransitionType transitionType)
        {
            var transition = GetTransition(currentActivityId);
            var nextActivityId = transition.GetActivityIdForTransition(transitionType);
            if (string.IsNullOrEmpty(nextActivityId))
            {
                throw new ArgumentException(string.Format(
                    Strings.InvalidTransitionMessage,
                    transitionType, currentActivityId));
            }

            // A target stored through AddTransition may name an id that was never added; that
            // shows up here as an activity-not-found ArgumentException.
            var nextTransition = GetTransition(nextActivityId);

            var isFinalActivity = _finalActivitiesIds.Contains(nextActivityId);

            return new ActivityMetaData(nextActivityId, nextTransition.Activity, isFinalActivity);
        }

        public bool Equals(StateMachine other)
        {
            if (other == null)
            {
                return false;
            }

            // Transitions are compared pairwise in dictionary enumeration order using
            // TransitionComparer, and the final ids by list order, so ["B","C"] and ["C","B"] are
            // unequal. Activities and CurrentCultureInfo take no part in the comparison.
            if (_transitions.SequenceEqual(other._transitions, new TransitionComparer()) &&
                _startActivityId == other._startActivityId &&
                _finalActivitiesIds.SequenceEqual(other._finalActivitiesIds) &&
                _shutdownActivityId == other._shutdownActivityId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shared lookup for every read of an activity. An unknown id throws ArgumentException,
        /// while a null id makes TryGetValue throw ArgumentNullException.
        /// </summary>
        private Transition GetTransition(string activityId)
        {
            if (_transitions.TryGetValue(activityId, out var transition))
            {
                return transition;
            }

            throw new ArgumentException(string.Format(Strings.ActivityNotFoundMessage, activityId));
        }

        /// <summary>
        /// Two pairs match when their keys match and their Transitions hold the same target ids.
        /// The hash uses only the key, which matching pairs share.
        /// </summary>
        private class TransitionComparer : IEqualityComparer<KeyValuePair<string, Transition>>
        {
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
