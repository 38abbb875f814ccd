using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

/// <summary>
/// Namespace for all implementation of Dali209 module
/// </summary>
namespace FeatureDali209
{
    /// <summary>
    /// A class representing Dali209 module.
    /// </summary>
    public class FeatureDali209 : IFeaturePlugin
    {
        #region IFeaturePlugin Implementation

        /// <summary>
        /// A feature identifier.
        /// </summary>
        public string FeatureId => FeatureSet.Dali209.FeatureId;

        /// <summary>
        /// Initializes concrete view model and returns it.
        /// </summary>
        /// <param name="featureVersion">The version number</param>
        /// <param name="featureId">A unique string identifying this type of view model's instance.</param>
        /// <param name="readableName">A name of the view model's instance.</param>
        /// <param name="specialParametersObject">An object of a special parameters used to initialize the concrete view model's instance.</param>
        /// <returns>An instance of the the concrete view model.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null,
            object specialParametersObject = null)
        {
            // The featureId, readableName and specialParametersObject arguments are ignored; the
            // id and short name always come from FeatureSet.Dali209.
            return new Dali209ViewModelData(FeatureSet.Dali209.FeatureId, FeatureSet.Dali209.ShortName, featureVersion, null);
        }

        /// <summary>
        /// Initializes concrete view model according to selected device's properties.
        /// </summary>
        /// <param name="properties">A generic device's properties object, needed for an initialization, which needs to be converted to a concrete type.</param>
        /// <param name="viewModel">A specific view model's instance, to be initialized.</param>
        /// <param name="readNode">The node being read. It is used in case of hybrid support.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Argument checks and the type check happen in the initializer, so a wrong view model
            // type surfaces here as InvalidCastException.
            Dali209ViewModelInitializer.Init(properties, viewModel);
        }

        /// <summary>
        /// Creates concrete data handler, which produces messages, needed for a communication with end devices on the same feature's descriptors.
        /// </summary>
        /// <param name="viewModel">A specific view model's instance, containing all the informations, needed to produce messages with the same feature's descriptors.</param>
        /// <param name="featureSet">An object for validation of a messages produced by concrete Data Handler.</param>
        /// <param name="privilegesData">An object containing informations about the last user's status.</param>
        /// <returns>Instance of a data handler, which contain all auto-generated methods.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // Any view model that is not a Dali209ViewModelData is passed on as null, and featureSet
            // and privilegesData are not used.
            return new Dali209DataHandler(viewModel as Dali209ViewModelData);
        }

        /// <summary>
        /// Creates the concrete feature script.
        /// </summary>
        /// <param name="scriptId">The string identifying the concrete feature script.</param>
        /// <param name="commManager">The communication manager instance.</param>
        /// <param name="specialParametersObject">An object containing special parameters that can be used to parameterize the concrete feature script.</param>
        /// <returns>An instance of the concrete feature script.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // Only the commissioning script id is recognised; every other id returns null, so
            // callers must handle a null script.
            if (scriptId == QuarkStringsLightNg.FeatureScripts.COMMISSIONING)
            {
                // specialParametersObject is not used; the script gets only the communication
                // manager.
                return new Dali209Handler(commManager);
            }

            return null;
        }

        #endregion IFeaturePlugin Implementation
    }
}
