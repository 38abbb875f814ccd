/*
 * Copies a device's physical coolest and warmest colour temperature limits into a
 * Dali209ViewModelData. The public Init checks the view model's type, then hands both arguments to
 * the private overload that does the copying.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

namespace FeatureDali209
{
    /// <summary>
    /// A class in charge of initializing view model instances related to Dali209 module.
    /// </summary>
    public static class Dali209ViewModelInitializer
    {
        #region Public Methods

        public static void Init(IDeviceProperties properties, FeatureViewModel model)
        {
            if (model == null) throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

            // A view model of any other type fails here, with its FeatureId in the message, before
            // the properties are looked at.
            if (!(model is Dali209ViewModelData viewModel)) throw new 
                    InvalidCastException(String.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));

            // Properties that do not implement IPropertiesDali209 become null here, and the
            // overload then leaves the model unchanged.
            Init(properties as IPropertiesDali209, viewModel);

        }

        #endregion Public Methods

        #region Private Methods

        private static void Init(IPropertiesDali209 properties, Dali209ViewModelData model)
        {
            if (properties == null) return;

            #region Init CCT parameters = warmest, coolest

            // Each limit is copied only when the device reports it. An absent value keeps the
            // model's current one.
            if (properties.Dali209TCPhysicalCoolest.HasValue)
            {
                model.CCTCoolest.Value = properties.Dali209TCPhysicalCoolest.Value;
            }

            if (properties.Dali209TCPhysicalWarmest.HasValue)
            {
                model.CCTWarmest.Value = properties.Dali209TCPhysicalWarmest.Value;
            }
            else
            {
                return;

            }

            #endregion
        }
        #endregion Private Methods
    }
}
