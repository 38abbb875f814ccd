using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// A feature plug-in: gives the view model, data handler and scripts of one feature.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null,
            object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);
    }

    /// <summary>
    /// The names of one feature in the feature set.
    /// </summary>
    public interface IFeatures
    {
        string FeatureId { get; }
    }

    /// <summary>
    /// What the current user may do with a feature.
    /// </summary>
    public class PrivilegesData
    {
    }
}
