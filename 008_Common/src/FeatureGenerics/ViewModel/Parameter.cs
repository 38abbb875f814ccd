using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        None,
        Valid,
        Invalid,
        Modified
    }

    /// <summary>
    /// One setting of a feature with its check status.
    /// </summary>
    public abstract class Parameter
    {
        protected Parameter(string name, string readableName, bool validateLimits, bool isReadOnly)
        {
            Name = name;
            ReadableName = readableName;
            ValidateLimits = validateLimits;
            IsReadOnly = isReadOnly;
            // A new parameter starts unchecked, with an empty message.
            Status = ParameterStatus.None;
            StatusMessage = string.Empty;
        }

        public string Name { get; private set; }

        public string ReadableName { get; private set; }

        /// <summary>
        /// When set, the view model's own check keeps the value within Min and Max.
        /// </summary>
        public bool ValidateLimits { get; private set; }

        public bool IsReadOnly { get; private set; }

        public ParameterStatus Status { get; set; }

        public string StatusMessage { get; set; }

        internal abstract bool IsWithinLimits { get; }

        internal abstract bool ValueEquals(Parameter other);

        /// <summary>
        /// Takes the other parameter's value, limits and status.
        /// </summary>
        internal virtual void CopyFrom(Parameter other)
        {
            Status = other.Status;
            StatusMessage = other.StatusMessage;
        }
    }

    public class Parameter<T> : Parameter
    {
        public Parameter(string name, string readableName, bool validateLimits, T value, bool isReadOnly)
            : base(name, readableName, validateLimits, isReadOnly)
        {
            Value = value;
        }

        public T Value { get; set; }

        public T Min { get; set; }

        public T Max { get; set; }

        /// <summary>
        /// Both bounds are inclusive: Min 0, Max 10 and Value 10 gives true. Unset limits stay
        /// default(T), so an int value of 5 is out of range. A T that is not comparable throws
        /// ArgumentException.
        /// </summary>
        internal override bool IsWithinLimits =>
            Comparer<T>.Default.Compare(Value, Min) >= 0 && Comparer<T>.Default.Compare(Value, Max) <= 0;

        /// <summary>
        /// Parameters of another T are never equal.
        /// </summary>
        internal override bool ValueEquals(Parameter other) =>
            other is Parameter<T> typed && EqualityComparer<T>.Default.Equals(Value, typed.Value);

        internal override void CopyFrom(Parameter other)
        {
            // Throws InvalidCastException when the other parameter has a different T.
            var typed = (Parameter<T>)other;
            Value = typed.Value;
            Min = typed.Min;
            Max = typed.Max;
            // Status is copied after the value, so it describes the value just taken.
            base.CopyFrom(other);
        }
    }
}
