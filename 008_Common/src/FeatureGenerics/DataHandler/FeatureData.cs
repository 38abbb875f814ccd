using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using FeatureGenerics.ViewModel;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// A feature's values as a feature file holds them: one table per item, keyed by item name.
    /// </summary>
    public class FeatureData
    {
        private const string FEATURE_VERSION = "FeatureVersion";
        private const string FEATURE_ID_EXTENSION = "FeatureIdExtension";

        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
            ItemData = new Dictionary<string, FeatureItemData>();
        }

        public string FeatureId { get; private set; }

        public int? FeatureIdExtension { get; private set; }

        public int FeatureVersion { get; private set; }

        public IDictionary<string, FeatureItemData> ItemData { get; private set; }

        /// <summary>
        /// Writes the feature as one element, so that a file can hold several features.
        /// </summary>
        public void Save(XmlWriter writer)
        {
            using (var dataSet = new DataSet(FeatureId))
            {
                dataSet.ExtendedProperties[FEATURE_VERSION] = FeatureVersion.ToString();
                dataSet.ExtendedProperties[FEATURE_ID_EXTENSION] = FeatureIdExtension?.ToString() ?? string.Empty;
                foreach (var item in ItemData.Values)
                {
                    dataSet.Tables.Add(item.FeatureData.Copy());
                }

                dataSet.WriteXml(writer, XmlWriteMode.WriteSchema);
            }
        }

        /// <summary>
        /// Reads the feature element the reader stands on, or the first one after it.
        /// </summary>
        public static FeatureData Load(XmlReader reader)
        {
            using (var dataSet = new DataSet())
            {
                dataSet.ReadXml(reader, XmlReadMode.ReadSchema);
                var extension = (string)dataSet.ExtendedProperties[FEATURE_ID_EXTENSION];
                var data = new FeatureData(dataSet.DataSetName,
                    string.IsNullOrEmpty(extension) ? null : int.Parse(extension),
                    int.Parse((string)dataSet.ExtendedProperties[FEATURE_VERSION]));
                foreach (var table in dataSet.Tables.Cast<DataTable>().ToList())
                {
                    dataSet.Tables.Remove(table);
                    data.ItemData.Add(table.TableName, new FeatureItemData { ItemName = table.TableName, FeatureData = table });
                }

                return data;
            }
        }
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }

    /// <summary>
    /// A data handler whose feature is saved to and loaded from feature files.
    /// </summary>
    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);

        FeatureData GetFeatureData(bool allowSaving);
    }
}
