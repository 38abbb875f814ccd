// Stand-in for the licence: the privileges the program's licence grants. It always refuses: no
// operation is allowed on any feature and nothing is activated.
namespace PrivilegesWrapper
{
    public enum Feature
    {
        Workflow,
        FeatureConfiguration,
        LabelPrinting,
        DataLogging
    }

    public enum FeatureOperation
    {
        Read,
        Write
    }

    public interface IPrivilegesAdapter
    {
        bool OperationAllowedOnFeature(Feature feature, FeatureOperation operation);
    }

    /// <summary>
    /// The licence as the program asks it; it grants nothing.
    /// </summary>
    public class PrivilegesAdapter : IPrivilegesAdapter
    {
        public bool OperationAllowedOnFeature(Feature feature, FeatureOperation operation) => false;

        /// <summary>
        /// Asks the licence to grant the operation on the feature; it is refused.
        /// </summary>
        public bool Activate(FeatureOperation operation, Feature feature) => false;
    }
}
