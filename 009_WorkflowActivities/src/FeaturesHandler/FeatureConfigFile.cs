/*
 * Reads and writes a feature configuration file as XML. The root element holds a DeviceInfo
 * element, whose three attributes give the target device, followed by a Features element holding
 * one saved FeatureData per feature. Save writes that layout and Load reads it back in the same
 * order, handing each feature element to FeatureData's own load and save.
 */
using System.Collections.Generic;
using System.Xml;
using FeatureGenerics.DataHandler;

namespace FeaturesHandler
{
    /// <summary>
    /// A feature configuration file: the device it is meant for and the features to configure on
    /// it, each saved as its plug-in's feature data.
    /// </summary>
    public class FeatureConfigFile
    {
        private const string ROOT = "FeatureConfiguration";
        private const string DEVICE_INFO = "DeviceInfo";
        private const string FEATURES = "Features";

        public FeatureConfigFileDeviceInfo DeviceInfo { get; set; } = new FeatureConfigFileDeviceInfo();

        public List<FeatureData> Features { get; set; } = new List<FeatureData>();

        public static FeatureConfigFile Load(string path)
        {
            var file = new FeatureConfigFile();
            // IgnoreWhitespace keeps the indentation that Save writes from showing up as nodes, so
            // the loop below sees the next feature element directly.
            using (var reader = XmlReader.Create(path, new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                reader.ReadStartElement(ROOT);
                // After the root's start tag the reader sits on DeviceInfo, so these read its
                // attributes; a missing attribute becomes an empty string.
                file.DeviceInfo.DeviceName = reader.GetAttribute(nameof(FeatureConfigFileDeviceInfo.DeviceName)) ?? string.Empty;
                file.DeviceInfo.DeviceVersion = reader.GetAttribute(nameof(FeatureConfigFileDeviceInfo.DeviceVersion)) ?? string.Empty;
                file.DeviceInfo.DeviceTwelveNc = reader.GetAttribute(nameof(FeatureConfigFileDeviceInfo.DeviceTwelveNc)) ?? string.Empty;
                reader.ReadStartElement(DEVICE_INFO);
                // An empty Features element means the file lists no features.
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement(FEATURES);
                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        file.Features.Add(FeatureData.Load(reader));
                    }
                }
            }

            return file;
        }

        public void Save(string path)
        {
            using (var writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement(ROOT);
                writer.WriteStartElement(DEVICE_INFO);
                // Attribute names come from the property names, so renaming a property changes the
                // file format for both Save and Load.
                writer.WriteAttributeString(nameof(DeviceInfo.DeviceName), DeviceInfo.DeviceName);
                writer.WriteAttributeString(nameof(DeviceInfo.DeviceVersion), DeviceInfo.DeviceVersion);
                writer.WriteAttributeString(nameof(DeviceInfo.DeviceTwelveNc), DeviceInfo.DeviceTwelveNc);
                writer.WriteEndElement();
                writer.WriteStartElement(FEATURES);
                foreach (var feature in Features)
                {
                    feature.Save(writer);
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// The device a feature configuration file is meant for. An empty 12NC matches any.
    /// </summary>
    public class FeatureConfigFileDeviceInfo
    {
        public string DeviceName { get; set; } = string.Empty;

        public string DeviceVersion { get; set; } = string.Empty;

        public string DeviceTwelveNc { get; set; } = string.Empty;
    }
}
