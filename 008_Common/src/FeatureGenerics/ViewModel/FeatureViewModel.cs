using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.Validator.ViewModelValidator;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// The settings of one feature, as the user edits them and as they are read from a device.
    /// </summary>
    public abstract class FeatureViewModel
    {
        private bool _eventsSuspended;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
            Parameters = new Dictionary<string, Parameter>();
            IsValid = true;
        }

        /// <summary>
        /// Raised when the values change as a whole; the flag tells whether the user changed them.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; private set; }

        public string ReadableName { get; private set; }

        public int FeatureVersion { get; private set; }

        public int? FeatureIdExtension { get; private set; }

        public bool HasEnabled { get; set; }

        public ValidateModel ValidateModelDelegate { get; set; }

        public CorrectModel CorrectModelDelegate { get; set; }

        public Dictionary<string, Parameter> Parameters { get; set; }

        public bool IsValid { get; private set; }

        public abstract void InitializeParameterDictionary();

        public abstract object Clone();

        /// <summary>
        /// Takes the values, limits and status of every parameter this model shares with the other.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            foreach (var parameter in Parameters)
            {
                if (model.Parameters.TryGetValue(parameter.Key, out var source))
                {
                    parameter.Value.CopyFrom(source);
                }
            }

            IsValid = model.IsValid;
        }

        public virtual bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// With compareConfiguration, every parameter value must equal the other's. A model has no
        /// enable flag unless HasEnabled, so compareEnable then compares nothing.
        /// </summary>
        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            if (compareEnable && HasEnabled != other.HasEnabled)
            {
                return false;
            }

            return !compareConfiguration || Parameters.All(parameter =>
                other.Parameters.TryGetValue(parameter.Key, out var otherParameter) && parameter.Value.ValueEquals(otherParameter));
        }

        /// <summary>
        /// Checks the limits of the parameters that ask for it, then runs the feature's own check.
        /// The model is valid when no parameter ends invalid.
        /// </summary>
        public void Validate()
        {
            var limited = Parameters.Values.Where(parameter => parameter.ValidateLimits).ToList();
            foreach (var parameter in limited)
            {
                var within = parameter.IsWithinLimits;
                parameter.Status = within ? ParameterStatus.Valid : ParameterStatus.Invalid;
                parameter.StatusMessage = within ? string.Empty : FeatureGenericStrings.Validator_InvalidInputCharacter;
            }

            IsValid = limited.All(parameter => parameter.Status == ParameterStatus.Valid);
            ValidateModelDelegate?.Invoke(this);
            IsValid = Parameters.Values.All(parameter => parameter.Status != ParameterStatus.Invalid);
        }

        public void SuspendEvents()
        {
            _eventsSuspended = true;
        }

        /// <summary>
        /// Lets events through again and reports the changes made meanwhile as one.
        /// </summary>
        public void ResumeEvents()
        {
            _eventsSuspended = false;
            InvokeViewModelChanged(false);
        }

        protected void InvokeViewModelChanged(bool changedByUser)
        {
            if (!_eventsSuspended)
            {
                ViewModelChanged?.Invoke(this, changedByUser);
            }
        }
    }
}
