using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ActivitiesExecutor;
using CommLayer;
using CommLayerInterface;
using StateMachineHandler;
using Stubs;
using WorkflowActivities.Storage;
using Xunit;
using GuiDispatcher = StateMachineHandler.WorkflowGuiStateMachineFactories.WorkflowStateMachineFactory;

namespace Tests
{
    /// <summary>
    /// The GUI workflows without a person: the GUI dispatcher's state machine run by a
    /// WorkflowExecutor against the simulated drivers of the README example. The run is shut down
    /// when it reaches the activity given.
    /// </summary>
    public class GuiWorkflowTests : ExampleFolder
    {
        private const ushort FEATURE_BANK = 25621;
        private static readonly byte[] Written = { 0x00, 0x99, 0x01, 0x72, 0x00, 0xFA };

        private readonly SimulatedDevices _devices;
        private readonly WorkflowStorage _storage;
        private readonly List<string> _log = new List<string>();

        public GuiWorkflowTests()
        {
            _devices = SimulatedDevices.Load(InFolder("devices.xml"));
            _storage = new WorkflowStorage
            {
                FileLocation = InFolder("feature.xml"),
                CommunicationManager = new CommunicationManager(_devices.DaliInterface, _devices.NfcReader),
                ConfigurationMode = DeviceConfigurationMode.SingleShot,
                DataLoggingEnabled = true,
                DataLoggingFileLocation = InFolder("logs")
            };
        }

        private static byte[] FeatureBytes(SimulatedDaliDriver driver) => driver.MemoryBank(FEATURE_BANK).Skip(4).Take(6).ToArray();

        /// <summary>
        /// Runs the workflow until it ends, or until the activity named starts, then shuts it
        /// down; onStart sees each activity that starts.
        /// </summary>
        private ExecutionDone Run(CommType commType, string shutdownAt, Action<string> onStart = null)
        {
            _storage.CommunicationType = commType;
            _storage.LoadWorkflowConfiguration();
            var factory = new GuiDispatcher(commType, ExecutionDone.None, _storage.ConfigurationMode);
            var stateMachine = factory.GetStateMachine(_storage, false, false);
            factory.ModifyStateMachine(stateMachine, _storage, false);
            var executor = new WorkflowExecutor(stateMachine);
            var done = new ManualResetEventSlim();
            var reason = ExecutionDone.None;
            executor.LoggableEvent += (sender, e) =>
            {
                lock (_log) _log.Add(e.Message);
                if (e.Message.EndsWith(") started."))
                {
                    onStart?.Invoke(e.Message);
                    if (e.Message.Contains("'" + shutdownAt + "'"))
                    {
                        executor.Shutdown();
                    }
                }
            };
            executor.Done += (sender, e) => { reason = e.ExectionDoneReason; done.Set(); };
            executor.Start();
            Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the workflow did not end");
            return reason;
        }

        private IEnumerable<XElement> LoggedRecords() =>
            Directory.GetFiles(InFolder("logs")).SelectMany(file => XDocument.Load(file).Root.Elements("Datalogging"));

        [Fact]
        public void TheDaliWorkflowInSingleModeConfiguresTheDriverAndLogsIt()
        {
            Assert.Equal(ExecutionDone.ShutdownByClient, Run(CommType.CommTypeDali, "FinishBatchActivity"));

            Assert.Equal(Written, FeatureBytes(_devices.DaliInterface.Drivers.Single()));
            Assert.Equal("Succeeded", LoggedRecords().Single().Descendants("ConfigurationResult").Single().Value);
            Assert.Contains("Activity 'StopActivity' (Stop) ended: ActivityEndedWithSuccess.", _log);
        }

        [Fact]
        public void ABatchConfiguresTwoDriversOneAfterTheOtherAndFinishes()
        {
            var second = SimulatedDevices.Load(InFolder("devices.xml")).NfcReader.Driver;
            second.Identity.DeviceIdentifier = "N-0002";
            _storage.ConfigurationMode = DeviceConfigurationMode.Batch;
            _storage.BatchSize = 2;
            _storage.CheckUniqueId = true;
            _storage.DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency.PerBatch;

            Run(CommType.CommTypeNfcGs1, "FinishBatchActivity", started =>
            {
                if (started.Contains("'DoneAndWaitForDeviceLeaveActivity'"))
                {
                    _devices.NfcReader.Driver = second;
                }
            });

            Assert.Equal(Written, FeatureBytes(second));
            Assert.Equal(new[] { "N-0001", "N-0002" }, _storage.ConfiguredDeviceIdentifiers);
            var records = LoggedRecords().ToList();
            Assert.Equal(new[] { "N-0001", "N-0002" }, records.Select(record => record.Descendants("DeviceIdentifier").Single().Value));
            Assert.All(records, record => Assert.Equal("2", record.Descendants("BatchSize").Single().Value));
            Assert.Contains("The batch of 2 device(s) is finished.", _log);
        }

        [Fact]
        public void TheNfcWorkflowOutsideABatchConfiguresTheDriverAndWaitsForItToLeave()
        {
            Run(CommType.CommTypeNfcGs1, "DoneAndWaitForDeviceLeaveActivity");

            Assert.Equal(Written, FeatureBytes(_devices.NfcReader.Driver));
            Assert.Equal("Succeeded", LoggedRecords().Single().Descendants("ConfigurationResult").Single().Value);
        }

        [Fact]
        public void ADeviceOtherThanTheFileNamesTakesTheFailureRoute()
        {
            _devices.DaliInterface.Drivers.Single().Identity.DeviceName = "Other driver";
            _storage.WorkflowConfiguration.CheckDeviceModel = true;
            var before = FeatureBytes(_devices.DaliInterface.Drivers.Single());

            Assert.Equal(ExecutionDone.None, Run(CommType.CommTypeDali, "FinishBatchActivity"));

            Assert.Equal(ExitCode.DeviceDoesNotMatchFile, _storage.LastExitCode);
            Assert.Contains("Activity 'CheckIfDeviceMatchesFileActivity' (CheckIfFeaturesMatchFile) ended: ActivityEndedWithFailure.", _log);
            Assert.Equal(before, FeatureBytes(_devices.DaliInterface.Drivers.Single()));
        }

        [Fact]
        public void ALabelPrinterThatIsNotInstalledStopsTheRunBeforeAnyDevice()
        {
            _storage.LabelDataPrinterEnable = true;
            _storage.LabelDataPrinter = "No such printer";

            Assert.Equal(ExecutionDone.None, Run(CommType.CommTypeDali, "FinishBatchActivity"));

            Assert.Equal(ExitCode.PrintingFailed, _storage.LastExitCode);
            Assert.DoesNotContain(_log, message => message.Contains("IdentifyDevice"));
        }
    }
}
