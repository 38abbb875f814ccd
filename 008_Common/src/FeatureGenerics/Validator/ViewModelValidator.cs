using FeatureGenerics.ViewModel;

namespace FeatureGenerics.Validator.ViewModelValidator
{
    /// <summary>
    /// Checks a view model and sets the status of its parameters.
    /// </summary>
    public delegate void ValidateModel(FeatureViewModel viewModel);

    /// <summary>
    /// Brings a view model's values back within what its feature accepts.
    /// </summary>
    public delegate void CorrectModel(FeatureViewModel viewModel);
}
