/*
 * Checks four CCT parameters of a Dali209ViewModelData against each parameter's own Min and Max,
 * and records the outcome in its Status and StatusMessage. Validate runs the power-on,
 * system-failure, coolest and warmest checks in turn; scene values are not checked here. A value
 * in range is marked Valid with an empty message, and any other value is marked Invalid, except
 * exactly 0xFFFF. For 0xFFFF the status is left untouched.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureDali209
{
    internal class Dali209ValidationStrategy
    {
        #region Constants

        private const int ONE_BYTE_MASK = 0x00FF;
        /// <summary>
        /// 65535, the number the script's decoders store when a bank holds 0xFFFF; an out-of-range
        /// value equal to it is not flagged.
        /// </summary>
        private const int TWO_BYTE_MASK = 0xFFFF;

        #endregion

        #region Static methods

        /// <summary>
        /// Changes the parameters in place and returns nothing, so callers read each parameter's
        /// Status afterwards.
        /// </summary>
        public static void Validate(Dali209ViewModelData model)
        {
            ValidatePowerOnCCT(model.PowerOnCCT);
            ValidateSystemFailureCCT(model.SystemFailureCCT);

            ValidateCCTCoolest(model.CCTCoolest);
            ValidateCCTWarmest(model.CCTWarmest);
        }

        #region Methods

        /// <summary>
        /// Determines if the input value is between min and max (inclusive).
        /// </summary>
        /// <param name="input">The value to test.</param>
        /// <param name="minimum">The minimum of the valid range.</param>
        /// <param name="maximum">The maximum of the valid range.</param>
        protected static bool IsWithin(int input, int minimum, int maximum)
        {
            // Both bounds count as valid: with Min 2700 and Max 6500, 2700 and 6500 pass while
            // 6501 fails.
            return (input >= minimum) && (input <= maximum);
        }

        /// <summary>
        /// Min and Max are cast to int before comparing. When 0xFFFF lies outside the range,
        /// neither branch runs, so the parameter keeps whatever Status and StatusMessage it already
        /// had.
        /// </summary>
        protected static void ValidatePowerOnCCT(Parameter<int> powerOnCCT)
        {
            if (IsWithin(powerOnCCT.Value, (int) powerOnCCT.Min, (int) powerOnCCT.Max))
            {
                powerOnCCT.Status = ParameterStatus.Valid;
                powerOnCCT.StatusMessage = string.Empty;
            }
            else
            {
                // With Max 6500, a value of 7000 becomes Invalid with the invalid-input message,
                // while 65535 skips this block.
                if (powerOnCCT.Value != TWO_BYTE_MASK)
                {
                    powerOnCCT.Status = ParameterStatus.Invalid;
                    powerOnCCT.StatusMessage = FeatureGenericStrings.Validator_InvalidInputCharacter;
                }
            }
        }

        /// <summary>
        /// Applies the same rule as ValidatePowerOnCCT, including the 0xFFFF exemption, to the
        /// system-failure parameter.
        /// </summary>
        protected static void ValidateSystemFailureCCT(Parameter<int> SystemFailureCCT)
        {
            if (IsWithin(SystemFailureCCT.Value, (int)SystemFailureCCT.Min, (int)SystemFailureCCT.Max))
            {
                SystemFailureCCT.Status = ParameterStatus.Valid;
                SystemFailureCCT.StatusMessage = string.Empty;
            }
            else
            {
                if (SystemFailureCCT.Value != TWO_BYTE_MASK)
                {
                    SystemFailureCCT.Status = ParameterStatus.Invalid;
                    SystemFailureCCT.StatusMessage = FeatureGenericStrings.Validator_InvalidInputCharacter;
                }
            }

        }

        protected static void ValidateCCTCoolest(Parameter<int> cctCoolest)
        {
            if (IsWithin(cctCoolest.Value, (int)cctCoolest.Min, (int)cctCoolest.Max))
            {
                cctCoolest.Status = ParameterStatus.Valid;
                cctCoolest.StatusMessage = string.Empty;
            }
            else
            {
                if (cctCoolest.Value != TWO_BYTE_MASK)
                {
                    cctCoolest.Status = ParameterStatus.Invalid;
                    cctCoolest.StatusMessage = FeatureGenericStrings.Validator_InvalidInputCharacter;
                }
            }
        }

        protected static void ValidateCCTWarmest(Parameter<int> cctWarmest)
        {
            if (IsWithin(cctWarmest.Value, (int)cctWarmest.Min, (int)cctWarmest.Max))
            {
                cctWarmest.Status = ParameterStatus.Valid;
                cctWarmest.StatusMessage = string.Empty;
            }
            else
            {
                if (cctWarmest.Value != TWO_BYTE_MASK)
                {
                    cctWarmest.Status = ParameterStatus.Invalid;
                    cctWarmest.StatusMessage = FeatureGenericStrings.Validator_InvalidInputCharacter;
                }
            }
        }
        #endregion
        #endregion
    }
}
