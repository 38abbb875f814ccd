/*
 * Declares exporting serialized feature item data either to a file at a path or as XML nodes, and
 * names the xml and csv file formats.
 */
using System.Collections.Generic;
using System.Xml;
using FeatureGenerics.ViewModel;

namespace WorkflowDataHandler
{
    public interface ISerializedFeatureItemDataExporter
    {
        void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath);

        XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas);
    }

    public enum FileFormat
    {
        xml,
        csv
    }
}
