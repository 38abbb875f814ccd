/*
 * Exports a list of feature items as a three-row CSV file. The rows hold item names, units and
 * values, with one column per leaf item. Nested items are flattened by recursion, and the
 * top-level group name becomes a prefix for all of its leaves. The three builders are fields that
 * are reset on each Export call and filled by the recursion. Exporting to an XML node list is not
 * supported.
 */
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace WorkflowDataHandler
{
    public class SerializedFeatureItemDataCsvExporter : ISerializedFeatureItemDataExporter
    {
        private const string FILE_EXTENSION = ".csv";
        private const char SEPARATOR = ',';
        private StringBuilder _nameHeader;
        private StringBuilder _unitHeader;
        private StringBuilder _data;

        public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
        {
            // The extension is always appended, e.g. "report" becomes "report.csv".
            var path = $"{exportFilePath}{FILE_EXTENSION}";

            _nameHeader = new StringBuilder(string.Empty);
            _unitHeader = new StringBuilder(string.Empty);
            _data = new StringBuilder(string.Empty);

            AddToHeaderAndData(string.Empty, serializedFeatureItemDatas);

            // Passing false overwrites any existing file; Encoding.UTF8 makes the writer emit a
            // byte-order mark.
            using (var fileToWrite = new StreamWriter(path, false, Encoding.UTF8))
            {
                // Every cell is appended with a trailing separator, so each row ends with a comma.
                fileToWrite.WriteLine(_nameHeader.ToString());
                fileToWrite.WriteLine(_unitHeader.ToString());
                fileToWrite.WriteLine(_data.ToString());
                fileToWrite.Close();
            }
        }

        public XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            // Only file export exists for CSV; callers needing XML nodes must use the XML
            // exporter.
            throw new NotSupportedException();
        }

        private void AddToHeaderAndData(string prefix, List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            foreach (var serializedFeatureItemData in serializedFeatureItemDatas)
            {
                // An item with no child values is a leaf and becomes one column.
                if (serializedFeatureItemData.ItemValues.Count == 0)
                {
                    // A null unit becomes an empty cell, so the unit row keeps its column count.
                    var unit = string.IsNullOrEmpty(serializedFeatureItemData.ItemUnit)
                        ? string.Empty
                        : serializedFeatureItemData.ItemUnit;

                    if (!string.IsNullOrEmpty(prefix))
                    {
                        // The prefix and the name share one cell, so the header row stays in line
                        // with the unit and data rows.
                        _nameHeader.Append(prefix + " " + serializedFeatureItemData.ItemName + SEPARATOR);
                    }
                    else
                    {
                        _nameHeader.Append(serializedFeatureItemData.ItemName + SEPARATOR);
                    }
                    _unitHeader.Append(unit + SEPARATOR);
                    _data.Append(serializedFeatureItemData.ItemValue + SEPARATOR);
                }
                else
                {
                    // Only the outermost group name is used as the prefix, and deeper group names
                    // are dropped: group "Dim" holding group "Curve" holding item "Level" gives
                    // the header "Dim Level".
                    if (string.IsNullOrEmpty(prefix))
                    {
                        AddToHeaderAndData(serializedFeatureItemData.ItemName, serializedFeatureItemData.ItemValues);
                    }
                    else
                    {
                        AddToHeaderAndData(prefix, serializedFeatureItemData.ItemValues);
                    }
                    
                }
            }
        }
    }
}
