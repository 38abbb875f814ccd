using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler
{
    /// <summary>
    /// What the workflow shows of a feature.
    /// </summary>
    public interface IFeatureInfo
    {
        string FeatureId { get; }
    }

    /// <summary>
    /// One feature of a feature configuration file, handed to its plug-in: the plug-in's view
    /// model holds the file's values, its data handler writes them to the device and reads them
    /// back.
    /// </summary>
    public class ConfiguredFeature : IFeatureInfo
    {
        /// <summary>
        /// The plug-ins the program knows, by feature id.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, IFeaturePlugin> Plugins =
            new IFeaturePlugin[] { new FeatureDali209.FeatureDali209() }.ToDictionary(plugin => plugin.FeatureId);

        public ConfiguredFeature(IFeaturePlugin plugin, FeatureData data)
        {
            Plugin = plugin;
            Data = data;
        }

        public string FeatureId => Data.FeatureId;

        public IFeaturePlugin Plugin { get; }

        public FeatureData Data { get; }

        public FeatureDataHandlerBase DataHandler { get; set; }

        /// <summary>
        /// Whether the feature is to be written; without write flags every feature is.
        /// </summary>
        public bool WriteEnabled { get; set; } = true;

        /// <summary>
        /// The values read back from the device, once they have been read.
        /// </summary>
        public FeatureData ReadBack { get; set; }

        /// <summary>
        /// The feature's values as a tree for export: the feature, then one item per setting.
        /// </summary>
        public SerializedFeatureItemData Serialize()
        {
            var data = ReadBack ?? Data;
            return new SerializedFeatureItemData
            {
                ItemName = FeatureId,
                ItemValues = data.ItemData.Values.Select(item => new SerializedFeatureItemData
                {
                    ItemName = item.ItemName,
                    ItemValue = string.Join(" ", item.FeatureData.Rows.Cast<DataRow>()
                        .SelectMany(row => row.ItemArray).Select(value => string.Format(CultureInfo.InvariantCulture, "{0}", value))),
                    ItemUnit = string.Empty
                }).ToList()
            };
        }
    }
}
