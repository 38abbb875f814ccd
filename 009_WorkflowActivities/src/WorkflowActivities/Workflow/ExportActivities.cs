/*
 * Four activities turn the device that was read into files: the label data as XML, a CSV input
 * file, a feature configuration file, and a record added to an XML data log.
 * GenerateAndExportLabelDataActivity.Serialize builds one item list: the identity first, then each
 * feature, then the specific label data when it is on. The label data export and the CSV export
 * both use this list, and the label data is also kept in storage. Each activity returns success
 * when its setting is off. An exception from Execute becomes a failure with the activity's own
 * FailureExitCode. The data log file name depends on the generation frequency; a per-batch name
 * only applies while ConfigureBatchActivity has set the batch file name and FinishBatchActivity
 * has not yet cleared it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ActivitiesInterface;
using FeatureGenerics.ViewModel;
using FeaturesHandler;
using Languages.Resources;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Generates the label data of the device, its identity and the values of its features, and
    /// exports it to the label data folder when there is one.
    /// </summary>
    public class GenerateAndExportLabelDataActivity : WorkflowActivity
    {
        public GenerateAndExportLabelDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        /// <summary>
        /// WorkflowActivity.Run catches any exception from Execute and fails with this code, so a
        /// failed write ends the run as LabelDataExportFailed, not UnexpectedError.
        /// </summary>
        protected override ExitCode FailureExitCode => ExitCode.LabelDataExportFailed;

        /// <summary>
        /// The device's identity as the first item, then one item per feature.
        /// </summary>
        internal static List<SerializedFeatureItemData> Serialize(WorkflowStorage storage)
        {
            var device = storage.ReadDevice;
            var identity = new SerializedFeatureItemData { ItemName = "Device" };
            // Reflection reads each name with GetProperty, so each entry must name a public
            // property of DeviceIdentity. The cast to string also requires each property to be a
            // string.
            foreach (var field in new[] { nameof(device.DeviceName), nameof(device.DeviceVersion), nameof(device.DeviceIdentifier), nameof(device.TwelveNc) })
            {
                // Each identity field becomes a child item with an empty unit, so the identity has
                // the same shape as a feature with four values.
                identity.ItemValues.Add(new SerializedFeatureItemData
                {
                    ItemName = field,
                    ItemValue = (string)typeof(CommLayerInterface.DeviceIdentity).GetProperty(field).GetValue(device),
                    ItemUnit = string.Empty
                });
            }

            // The identity goes first so it is always item 0. ToList gives a list that the
            // specific data can still be added to.
            var items = new[] { identity }.Concat(storage.Features.Select(feature => feature.Serialize())).ToList();
            // The two specific values are the ones entered in AddSpecificLabelDataActivity, and
            // they are added last.
            if (storage.DataLoggingSpecificData)
            {
                items.Add(new SerializedFeatureItemData
                {
                    ItemName = "SpecificLabelData",
                    ItemValues =
                    {
                        new SerializedFeatureItemData { ItemName = "Value1", ItemValue = storage.SpecificLabelDataValue1, ItemUnit = string.Empty },
                        new SerializedFeatureItemData { ItemName = "Value2", ItemValue = storage.SpecificLabelDataValue2, ItemUnit = string.Empty }
                    }
                });
            }

            return items;
        }

        protected override IMessagePurpose Execute()
        {
            // The list is stored even when no folder is set, so Storage.LabelData holds the
            // current device's data either way.
            Storage.LabelData = Serialize(Storage);
            // A null or empty folder means the label data stays in memory and no file is written.
            if (!string.IsNullOrEmpty(Storage.LabelDataFileLocation))
            {
                // The file is named by the device identifier, so device "A1" gives "A1.xml" in the
                // label data folder.
                var path = Path.Combine(Storage.LabelDataFileLocation, Storage.ReadDevice.DeviceIdentifier + ".xml");
                SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.xml).Export(Storage.LabelData, path);
                Log("Label data exported to '{0}'.", path);
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Exports the device's identity and feature values as a CSV input file for the
    /// EcoFactoryLink, when the workflow enables it.
    /// </summary>
    public class EcoFactorylinkInputExporterActivity : WorkflowActivity
    {
        public EcoFactorylinkInputExporterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.LabelDataExportFailed;

        protected override IMessagePurpose Execute()
        {
            var configuration = Storage.WorkflowConfiguration;
            if (configuration.EcoFactoryLinkEnabled)
            {
                // The path has no extension; the log line below shows it with ".csv" added.
                var path = Path.Combine(configuration.EcoFactoryLinkOutputLocation, Storage.ReadDevice.DeviceIdentifier);
                // Serialize is called again here rather than reading Storage.LabelData, so this
                // export works even when the label data activity did not run first.
                SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.csv).Export(GenerateAndExportLabelDataActivity.Serialize(Storage), path);
                Log("EcoFactoryLink input exported to '{0}.csv'.", path);
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Saves the view models read back from the device as a feature configuration file in the
    /// data-logging folder, for a client to take the device's settings from.
    /// </summary>
    public class CityTouchClientSerializeViewmodelsActivity : WorkflowActivity
    {
        public CityTouchClientSerializeViewmodelsActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.DataLoggingFailed;

        protected override IMessagePurpose Execute()
        {
            if (Storage.DataLoggingEnabled)
            {
                var device = Storage.ReadDevice;
                var file = new FeatureConfigFile
                {
                    DeviceInfo = { DeviceName = device.DeviceName, DeviceVersion = device.DeviceVersion, DeviceTwelveNc = device.TwelveNc },
                    Features = Storage.Features.Select(feature => feature.ReadBack ?? feature.Data).ToList()
                };
                // Device "A1" gives "A1_features.xml" in the data-logging folder.
                var path = Path.Combine(Storage.DataLoggingFileLocation, device.DeviceIdentifier + "_features.xml");
                file.Save(path);
                Log("View models saved to '{0}'.", path);
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Adds a record of the device's configuration, with its result, to the data log, when data
    /// logging is on and a device was read. The log file is made per device, batch, day, week or
    /// month.
    /// </summary>
    public class DataLoggingActivity : WorkflowActivity
    {
        private const string LOG_FILE_ROOT = "Dataloggings";

        public DataLoggingActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.DataLoggingFailed;

        protected override IMessagePurpose Execute()
        {
            // Logging off or no device read returns success, not failure, so the workflow goes on
            // without a record.
            if (!Storage.DataLoggingEnabled || Storage.ReadDevice == null)
            {
                return new SuccessPurpose();
            }

            var path = Path.Combine(Storage.DataLoggingFileLocation, LogFileName());
            // CreateDirectory does nothing if the folder exists. It is needed so that saving a
            // first file into a new folder does not fail.
            Directory.CreateDirectory(Storage.DataLoggingFileLocation);
            // An existing log is loaded and extended. A new one starts as an empty "Dataloggings"
            // root.
            var file = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement(LOG_FILE_ROOT));
            var record = new XDocument();
            // The record is serialized into its own document. Disposing the writer completes it,
            // so record.Root exists before the record is added to the file.
            using (var writer = record.CreateWriter())
            {
                new XmlSerializer(typeof(Datalogging)).Serialize(writer, Record());
            }

            // The record becomes the last child of the root, and Save rewrites the whole file with
            // it.
            file.Root.Add(record.Root);
            file.Save(path);
            Log("Data log of {0} written to '{1}'.", Storage.ReadDevice?.DeviceIdentifier, path);
            return new SuccessPurpose();
        }

        private string LogFileName()
        {
            var time = Storage.ConfigurationDateTime;
            switch (Storage.DataLoggingFileGenerationFrequency)
            {
                // Per-batch logging only uses the batch name while one is set; otherwise it falls
                // through to the per-device name under default.
                case DataLoggingFileGenerationFrequency.PerBatch when !string.IsNullOrEmpty(Storage.DataLoggingBatchFileName):
                    return Storage.DataLoggingBatchFileName + ".xml";
                case DataLoggingFileGenerationFrequency.PerDay:
                    return string.Format(CultureInfo.InvariantCulture, "Datalogging_{0:yyyyMMdd}.xml", time);
                case DataLoggingFileGenerationFrequency.PerWeek:
                    // Weeks start on Monday, and week 1 is the first week with at least four days
                    // in the year. The year part comes from the date itself.
                    return string.Format(CultureInfo.InvariantCulture, "Datalogging_{0:yyyy}_W{1:00}.xml", time,
                        CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday));
                case DataLoggingFileGenerationFrequency.PerMonth:
                    return string.Format(CultureInfo.InvariantCulture, "Datalogging_{0:yyyyMM}.xml", time);
                default:
                    // The default names one file per device and run, from its identifier and the
                    // configuration time to the second.
                    return string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyyMMddHHmmss}.xml", Storage.ReadDevice?.DeviceIdentifier, time);
            }
        }

        private Datalogging Record()
        {
            // Turns each workflow setting into the localized Yes or No text of the record.
            string YesNo(bool value) => value ? ControlAppResourceStrings.Yes_Text : ControlAppResourceStrings.No_Text;
            var record = new Datalogging { Version = 1 };
            var device = Storage.ReadDevice;
            if (device != null)
            {
                var info = record.Device.DeviceInfo;
                info.DeviceName = device.DeviceName;
                info.DeviceVersion = device.DeviceVersion;
                info.HardwareVersion = device.HardwareVersion;
                info.FirmwareRevision = device.FirmwareRevision;
                info.DeviceIdentifier = device.DeviceIdentifier;
                info.TwelveNc = device.TwelveNc;
            }

            // With no features, Features is left unset in the record.
            if (Storage.Features.Count > 0)
            {
                record.Device.Features = new SerializedFeatureItemDataXmlExporter().Export(Storage.Features.Select(feature => feature.Serialize()).ToList())
                    .Cast<XmlNode>().ToArray();
            }

            var configuration = Storage.WorkflowConfiguration;
            record.Device.ConfigurationData = new DataloggingConfigurationData
            {
                DateTime = Storage.ConfigurationDateTime.ToString("s", CultureInfo.InvariantCulture),
                SchedulerFile = Storage.SchedulerFileLocation,
                FeatureFileLocation = Storage.FileLocation,
                ConfigurationResult = Storage.ConfigurationResult,
                Protocol = Storage.CommunicationType,
                BatchInfo = Storage.ConfigurationMode == DeviceConfigurationMode.Batch
                    ? new DataloggingBatchInfo { BatchSize = Storage.BatchSize, BatchProgress = Storage.BatchProgress } : null,
                CustomFields = Storage.DataLoggingSpecificData
                    ? new DataloggingCustomFields { CustomField1 = Storage.SpecificLabelDataValue1, CustomField2 = Storage.SpecificLabelDataValue2 } : null,
                WorkflowConfiguration = new DataloggingWorkflowConfiguration
                {
                    FileLocation = Storage.UseWorkflowConfigFile ? Storage.WorkflowConfigurationFileLocation : string.Empty,
                    Verify = YesNo(configuration.WriteAndVerify),
                    IdentifyAlways = YesNo(configuration.IdentifyAlways),
                    MultiDevice = YesNo(configuration.MultipleDeviceConfiguring),
                    CommissionAll = YesNo(configuration.CommissionAll),
                    CheckDevicemodel = YesNo(configuration.CheckDeviceModel),
                    DaliFactoryNew = YesNo(configuration.DaliFactoryNew),
                    CheckDevicePresent = YesNo(configuration.CheckDevicePresent)
                }
            };
            return record;
        }
    }
}
