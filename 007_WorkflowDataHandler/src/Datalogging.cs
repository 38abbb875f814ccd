/*
 * Defines the XML-serializable tree for a datalog record. The root Datalogging element carries a
 * Version attribute and one Device, which holds device info, raw feature nodes and configuration
 * data. Constructors create the Device, DeviceInfo and ConfigurationData objects, so a freshly
 * built root always serializes those elements. BatchInfo, CustomFields and WorkflowConfiguration
 * stay null until assigned, and XmlSerializer then omits them. Workflow switches are stored as
 * resource text rather than booleans.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using CommLayerInterface;
using DevLayer.Activity;
using Languages.Resources;

namespace WorkflowDataHandler
{
    /// <summary>
    /// Root element with an empty namespace; IsNullable false means a null root is not written as
    /// an xsi:nil element.
    /// </summary>
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Datalogging
    {
        public Datalogging()
        {
            this.Device = new DataloggingDevice();
        }

        public DataloggingDevice Device { get; set; }

        /// <summary>
        /// Written as an attribute on the root element, not as a child element.
        /// </summary>
        [XmlAttributeAttribute()]
        public byte Version { get; set; }
    }

    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class DataloggingDevice
    {
        public DataloggingDevice()
        {
            this.DeviceInfo = new DataloggingDeviceInfo();
            this.ConfigurationData = new DataloggingConfigurationData();
        }

        public DataloggingDeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Serialized as a Features element that wraps each node in a Feature element; holding raw
        /// XmlNode values lets any feature markup pass through without a typed model.
        /// </summary>
        [XmlArrayItemAttribute("Feature", IsNullable = false)]
        public System.Xml.XmlNode[] Features { get; set; }

        public DataloggingConfigurationData ConfigurationData { get; set; }
    }

    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class DataloggingDeviceInfo
    {
        /// <summary>
        /// The empty-string defaults make each element appear, empty, in the output, whereas a null
        /// string would be left out by XmlSerializer.
        /// </summary>
        public string DeviceName { get; set; } = string.Empty;

        public string DeviceVersion { get; set; } = string.Empty;

        public string HardwareVersion { get; set; } = string.Empty;

        public string FirmwareRevision { get; set; } = string.Empty;

        public string DeviceIdentifier { get; set; } = string.Empty;

        public string TwelveNc { get; set; } = string.Empty;

    }

    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class DataloggingConfigurationData
    {
        /// <summary>
        /// Kept as a string, so the written date format is whatever the caller supplies.
        /// </summary>
        public string DateTime { get; set; }

        public string SchedulerFile { get; set; }

        public string FeatureFileLocation { get; set; }

        public ConfigurationResult ConfigurationResult { get; set; }

        /// <summary>
        /// XmlSerializer writes this enum by member name.
        /// </summary>
        public CommType Protocol { get; set; }

        public DataloggingBatchInfo BatchInfo { get; set; }

        public DataloggingCustomFields CustomFields { get; set; }

        public DataloggingWorkflowConfiguration WorkflowConfiguration { get; set; }

    }

    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class DataloggingBatchInfo
    {
        public uint BatchSize { get; set; }

        public uint BatchProgress { get; set; }

    }

    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class DataloggingCustomFields
    {

        /// <summary>
        /// The empty defaults keep both custom field elements present when nothing is entered.
        /// </summary>
        public DataloggingCustomFields()
        {
            this.CustomField1 = string.Empty;
            this.CustomField2 = string.Empty;
        }

        public string CustomField1 { get; set; }

        public string CustomField2 { get; set; }
    }

    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class DataloggingWorkflowConfiguration
    {
        public DataloggingWorkflowConfiguration()
        {
            this.WorkflowVersion = string.Empty;
            this.WorkflowType = string.Empty;
            this.FileLocation = string.Empty;
            // Each switch starts as the No_Text resource value, so the logged word is whatever
            // that resource returns when the object is constructed.
            this.Verify = ControlAppResourceStrings.No_Text;
            this.IdentifyAlways = ControlAppResourceStrings.No_Text;
            this.MultiDevice = ControlAppResourceStrings.No_Text;
            this.CommissionAll = ControlAppResourceStrings.No_Text;
            this.CheckDevicemodel = ControlAppResourceStrings.No_Text;
            this.DaliFactoryNew = ControlAppResourceStrings.No_Text;
            this.CheckDevicePresent = ControlAppResourceStrings.No_Text;
        }

        public string WorkflowVersion { get; set; }

        public string WorkflowType { get; set; }

        public string FileLocation { get; set; }

        public string Verify { get; set; }

        public string IdentifyAlways { get; set; }

        public string MultiDevice { get; set; }

        public string CommissionAll { get; set; }

        public string CheckDevicemodel { get; set; }

        public string DaliFactoryNew { get; set; }

        public string CheckDevicePresent { get; set; }

    }
}
