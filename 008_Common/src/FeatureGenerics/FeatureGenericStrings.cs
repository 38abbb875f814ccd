using System.Globalization;
using System.Resources;

namespace FeatureGenerics
{
    /// <summary>
    /// The features' shared messages, looked up in FeatureGenericStrings.resx.
    /// </summary>
    public class FeatureGenericStrings
    {
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("FeatureGenerics.FeatureGenericStrings", typeof(FeatureGenericStrings).Assembly));

        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns null for a key missing from the resources. A null Culture uses the current UI
        /// culture.
        /// </summary>
        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// nameof makes each property name the resource key, so a rename must also be made in the
        /// resx.
        /// </summary>
        public static string DataHandler_Error_WhileLoadingFeatureValues => Get(nameof(DataHandler_Error_WhileLoadingFeatureValues));
        public static string DataHandler_Error_FeatureDataIsInvalid => Get(nameof(DataHandler_Error_FeatureDataIsInvalid));
        public static string Validator_IncorrectModelProvided => Get(nameof(Validator_IncorrectModelProvided));
        public static string Validator_InvalidInputCharacter => Get(nameof(Validator_InvalidInputCharacter));
        public static string Validator_ViewModelIsNull => Get(nameof(Validator_ViewModelIsNull));
        public static string Validator_ViewModelTypeIncorrect => Get(nameof(Validator_ViewModelTypeIncorrect));
    }
}
