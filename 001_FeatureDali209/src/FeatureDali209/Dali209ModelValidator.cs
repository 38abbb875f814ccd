/*
 * Rejects any view model that is not Dali209ViewModelData with an ArgumentException, and runs the
 * Dali209 validation strategy only on models already flagged valid; CorrectModel currently just
 * repeats that validation.
 */
using FeatureGenerics.ViewModel;
using FeatureGenerics;
namespace FeatureDali209{
    public static class Dali209ModelValidator{

        public static void ValidateModel(FeatureViewModel viewModel){
            if(viewModel is not Dali209ViewModelData vw)
                throw new System.ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided,nameof(Dali209ViewModelData)));

            // Models already marked invalid return here, skipping the strategy.
            if(!vw.IsValid)
                return;

            Dali209ValidationStrategy.Validate(vw);
        }

        public static void CorrectModel(FeatureViewModel viewModel){
            if(viewModel is not Dali209ViewModelData vw)
                throw new System.ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided,nameof(Dali209ViewModelData)));

            ValidateModel(vw);

        }


    }
}
