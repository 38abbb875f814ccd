/*
 * Runs the GUI's workflows end to end against SimulatedDevices loaded from devices.xml in a fresh
 * copy of the example folder. The storage points at that folder's feature file and logs folder,
 * and at a CommunicationManager over the simulated DALI bus and NFC reader. Run loads the workflow
 * configuration, builds the state machine through the GUI dispatcher and starts a
 * WorkflowExecutor. An optional person answers each step the storage shows by setting UserAction,
 * and the run is shut down when a named activity starts. Each test then reads the drivers' feature
 * bytes, the data-log records, the executor's messages or the storage's exit code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using MultiOneWorkflowGUI.Models;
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
        /// <summary>
        /// The same bank number FeatureDali209Tests writes to.
        /// </summary>
        private const ushort FEATURE_BANK = 25621;
        /// <summary>
        /// The six bytes after the four FeatureBytes skips, as FeatureDali209Tests expects them for
        /// coolest 153, warmest 370 and power-on 250, each a big-endian 16-bit number.
        /// </summary>
        private static readonly byte[] Written = { 0x00, 0x99, 0x01, 0x72, 0x00, 0xFA };

        private readonly SimulatedDevices _devices;
        private readonly WorkflowStorage _storage;
        /// <summary>
        /// Every executor message in order; locked because the handlers that add to it run on
        /// whatever thread raises the event.
        /// </summary>
        private readonly List<string> _log = new List<string>();
        /// <summary>
        /// One entry per storage change, as "Step: message", recorded before the person answers.
        /// </summary>
        private readonly List<string> _shown = new List<string>();

        public GuiWorkflowTests()
        {
            // The base constructor has already copied the example files, so devices.xml is there
            // to load.
            _devices = SimulatedDevices.Load(InFolder("devices.xml"));
            // The manager uses the same bus and reader objects the tests later change, so swapping
            // a driver in _devices changes what the workflow finds.
            _storage = new WorkflowStorage
            {
                FileLocation = InFolder("feature.xml"),
                CommunicationManager = new CommunicationManager(_devices.DaliInterface, _devices.NfcReader),
                ConfigurationMode = DeviceConfigurationMode.SingleShot,
                DataLoggingEnabled = true,
                DataLoggingFileLocation = InFolder("logs")
            };
        }

        /// <summary>
        /// Skips the first four bytes of the bank and takes the six compared with Written.
        /// </summary>
        private static byte[] FeatureBytes(SimulatedDaliDriver driver) => driver.MemoryBank(FEATURE_BANK).Skip(4).Take(6).ToArray();

        /// <summary>
        /// Runs the workflow until it ends, or until the activity named starts, then shuts it
        /// down; onStart sees each activity that starts. With a person, the workflow waits for
        /// user input, as the GUI runs it: the person sees each step shown and may answer it, as
        /// the button of its page would.
        /// </summary>
        private ExecutionDone Run(CommType commType, string shutdownAt, Action<string> onStart = null, Action<Step> person = null)
        {
            _storage.CommunicationType = commType;
            _storage.LoadWorkflowConfiguration();
            if (person != null)
            {
                // Each Run adds a handler that records and answers every later change; each test
                // calls Run once.
                _storage.StorageChangedEvent += (sender, e) =>
                {
                    // CurrentStep and GuiMessage are read when the event is raised, so _shown
                    // holds the page as the person saw it.
                    lock (_shown) _shown.Add(_storage.CurrentStep + ": " + _storage.GuiMessage);
                    person(_storage.CurrentStep);
                };
            }

            // GuiDispatcher is the alias for WorkflowStateMachineFactory declared at the top of
            // the file.
            var factory = new GuiDispatcher(commType, ExecutionDone.None, _storage.ConfigurationMode);
            // Passing person != null tells the factory whether the run waits for user input, as it
            // does with a person at the GUI.
            var stateMachine = factory.GetStateMachine(_storage, person != null, false);
            factory.ModifyStateMachine(stateMachine, _storage, person != null);
            var executor = new WorkflowExecutor(stateMachine);
            var done = new ManualResetEventSlim();
            var reason = ExecutionDone.None;
            executor.LoggableEvent += (sender, e) =>
            {
                lock (_log) _log.Add(e.Message);
                // Only activity start messages are used here; every message is still logged above.
                if (e.Message.EndsWith(") started."))
                {
                    onStart?.Invoke(e.Message);
                    // The name is matched inside quotes, so shutdownAt must be the whole activity
                    // name, as in 'FinishBatchActivity', not the id in parentheses or part of a
                    // longer name.
                    if (e.Message.Contains("'" + shutdownAt + "'"))
                    {
                        // Called from inside the logging handler, on the thread that reports the
                        // start.
                        executor.Shutdown();
                    }
                }
            };
            // Attached before Start, so a run that ends quickly is not missed.
            executor.Done += (sender, e) => { reason = e.ExecutionDoneReason; done.Set(); };
            executor.Start();
            // Twenty seconds bound a workflow left waiting for an answer nobody gives.
            Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the workflow did not end");
            return reason;
        }

        private IEnumerable<XElement> LoggedRecords() =>
            Directory.GetFiles(InFolder("logs")).SelectMany(file => XDocument.Load(file).Root.Elements("Datalogging"));

        /// <summary>
        /// The person opens the file; the device on the bus is found without a button.
        /// </summary>
        [Fact]
        public void TheDaliWorkflowInSingleModeFindsTheDriverConfiguresItAndLogsIt()
        {
            // The person answers only the Welcome page, and shutting down as FinishBatchActivity
            // starts gives ShutdownByClient.
            Assert.Equal(ExecutionDone.ShutdownByClient, Run(CommType.CommTypeDali, "FinishBatchActivity", person: step =>
            {
                if (step == Step.Welcome) _storage.UserAction = UserAction.Continue;
            }));

            Assert.Contains("DiscoverDevices: Connect the device.", _shown);
            // Single also checks that the bus still holds only the one driver from devices.xml.
            Assert.Equal(Written, FeatureBytes(_devices.DaliInterface.Drivers.Single()));
            Assert.Equal("Succeeded", LoggedRecords().Single().Descendants("ConfigurationResult").Single().Value);
            Assert.Contains("Activity 'StopActivity' (Stop) ended: ActivityEndedWithSuccess.", _log);
        }

        [Fact]
        public void ADaliBatchWritesEachDriverThePersonConnectsAndEndsAfterTheLast()
        {
            // A second Load gives a driver object separate from the one on the bus, so changing
            // its identifier leaves the first as loaded.
            var second = SimulatedDevices.Load(InFolder("devices.xml")).DaliInterface.Drivers.Single();
            second.Identity.DeviceIdentifier = "D-0002";
            _storage.ConfigurationMode = DeviceConfigurationMode.Batch;
            _storage.BatchSize = 2;
            _storage.DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency.PerBatch;

            Run(CommType.CommTypeDali, "FinishBatchActivity", person: step =>
            {
                // At DeviceDone the connected driver is replaced by the second, as a person would
                // change devices, before Continue lets the batch go on.
                if (step == Step.DeviceDone) _devices.DaliInterface.Drivers[0] = second;
                if (step == Step.Welcome || step == Step.EnterBatchSize || step == Step.DeviceDone) _storage.UserAction = UserAction.Continue;
            });

            // With two devices, DeviceDone is expected to be shown once, between them, and not
            // after the last.
            Assert.Single(_shown, shown => shown.StartsWith("DeviceDone"));
            Assert.Equal(Written, FeatureBytes(second));
            // PerBatch logging is expected to keep both records, with the loaded driver's D-0001
            // first.
            Assert.Equal(new[] { "D-0001", "D-0002" }, LoggedRecords().Select(record => record.Descendants("DeviceIdentifier").Single().Value));
            Assert.Contains("The batch of 2 device(s) is finished.", _log);
        }

        /// <summary>
        /// Each preference that changes the route to the next driver, turned on in the settings
        /// the GUI's start applies: the person is asked for the next driver, and each is written.
        /// </summary>
        [Theory]
        [InlineData(nameof(WorkflowSettings.DaliIdentifyAlways))]
        [InlineData(nameof(WorkflowSettings.DataLoggingReadDevicePropertiesEnabled))]
        [InlineData(nameof(WorkflowSettings.DaliCheckDevicePresent))]
        public void UnderEachPreferenceADaliBatchAsksForTheNextDriverAndWritesIt(string preference)
        {
            var second = SimulatedDevices.Load(InFolder("devices.xml")).DaliInterface.Drivers.Single();
            second.Identity.DeviceIdentifier = "D-0002";
            var settings = new WorkflowSettings
            {
                ConfigurationMode = DeviceConfigurationMode.Batch,
                DataLoggingEnabled = true,
                DataLoggingFileLocation = InFolder("logs"),
                DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency.PerBatch
            };
            // Reflection sets the preference named in the InlineData to true; nameof keeps those
            // names checked against WorkflowSettings.
            typeof(WorkflowSettings).GetProperty(preference).SetValue(settings, true);
            settings.ApplyTo(_storage);
            // Set after ApplyTo, so the run uses 2 whatever ApplyTo assigns.
            _storage.BatchSize = 2;

            Run(CommType.CommTypeDali, "FinishBatchActivity", person: step =>
            {
                if (step == Step.DeviceDone) _devices.DaliInterface.Drivers[0] = second;
                if (step == Step.Welcome || step == Step.EnterBatchSize || step == Step.DeviceDone) _storage.UserAction = UserAction.Continue;
            });

            Assert.Single(_shown, shown => shown.StartsWith("DeviceDone"));
            Assert.Equal(Written, FeatureBytes(second));
            Assert.Equal(2, LoggedRecords().Count());
            Assert.Contains("The batch of 2 device(s) is finished.", _log);
        }

        /// <summary>
        /// The person's own data is asked for once the device is written and read back, and is
        /// logged with it: a DALI driver in single shot, two NFC devices in a batch.
        /// </summary>
        [Theory]
        [InlineData(CommType.CommTypeDali, DeviceConfigurationMode.SingleShot, 1)]
        [InlineData(CommType.CommTypeNfcGs1, DeviceConfigurationMode.Batch, 2)]
        public void ThePersonsOwnDataIsAskedForAfterTheWriteAndLoggedWithTheDevice(CommType commType, DeviceConfigurationMode mode, uint devices)
        {
            var second = SimulatedDevices.Load(InFolder("devices.xml")).NfcReader.Driver;
            second.Identity.DeviceIdentifier = "N-0002";
            _storage.ConfigurationMode = mode;
            _storage.BatchSize = devices;
            // Turns on the data the person is asked for at SpecificLabelData.
            _storage.DataLoggingSpecificData = true;

            Run(commType, "FinishBatchActivity", person: step =>
            {
                if (step == Step.SpecificLabelData)
                {
                    _storage.SpecificLabelDataValue1 = "Line 3";
                    _storage.SpecificLabelDataValue2 = "Lot 42";
                }

                // This swaps the reader's driver, which the byte check below uses only in the NFC
                // case.
                if (step == Step.DeviceDone) _devices.NfcReader.Driver = second;
                if (step == Step.Welcome || step == Step.EnterBatchSize || step == Step.SpecificLabelData || step == Step.DeviceDone) _storage.UserAction = UserAction.Continue;
            });

            Assert.Equal(ExitCode.Success, _storage.LastExitCode);
            // DALI has one driver on the bus; in the NFC batch the last device written is the
            // second.
            Assert.Equal(Written, FeatureBytes(commType == CommType.CommTypeDali ? _devices.DaliInterface.Drivers.Single() : second));
            var records = LoggedRecords().ToList();
            Assert.Equal((int)devices, records.Count);
            // Both entered values are expected in every record, in the order they were entered.
            Assert.All(records, record => Assert.Equal(new[] { "Line 3", "Lot 42" }, record.Descendants("CustomFields").Single().Elements().Select(field => field.Value)));
        }

        [Fact]
        public void AScheduleFileChosenInPlaceOfTheFeatureFileRunsOnTheDriver()
        {
            // The example's schedule is copied under the .mos name the run is pointed at.
            File.Copy(InFolder("schedule.txt"), InFolder("schedule.mos"));
            _storage.WorkflowConfiguration.CheckDeviceModel = true;

            Run(CommType.CommTypeDali, "FinishBatchActivity", person: step =>
            {
                // Only Welcome is answered; the configuration type and files are changed there,
                // before Continue.
                if (step != Step.Welcome) return;
                _storage.ConfigurationType = DeviceConfigurationType.SingleShotScheduler;
                _storage.SingleShotSchedulerFileLocation = InFolder("schedule.mos");
                // The feature file is cleared, so only the schedule file is given.
                _storage.FileLocation = string.Empty;
                _storage.UserAction = UserAction.Continue;
            });

            Assert.Equal(Written, FeatureBytes(_devices.DaliInterface.Drivers.Single()));
            // No feature is listed as written, yet the bank is expected to hold the Written bytes.
            Assert.Empty(_storage.FeaturesWrittenToDevice);
            Assert.Equal(ExitCode.Success, _storage.LastExitCode);
            Assert.Contains(_log, message => message.EndsWith("(SetAccessLevel) ended: ActivityEndedWithSuccess."));
        }

        /// <summary>
        /// A scan whose file is missing shows the open-file page with its error; the person's
        /// retry shows the start page again, where the next scan goes on.
        /// </summary>
        [Fact]
        public void AfterAFailedScanThePersonScansAgainAndTheRunGoesOn()
        {
            // The && evaluates welcomes++ only on Welcome, so this counts Welcome pages. The first
            // compares 0 and leaves 1. The second compares 1, leaves 2 and falls through to
            // Continue.
            var welcomes = 0;
            Run(CommType.CommTypeDali, "FinishBatchActivity", person: step =>
            {
                if (step == Step.Welcome && welcomes++ == 0)
                {
                    // Instead of Continue, the first Welcome leaves the storage as a failed scan
                    // would: an exit code and the open-file page with its message.
                    _storage.LastExitCode = ExitCode.FeatureFileDoesnotExist;
                    _storage.StepAndGuiMessage = Tuple.Create(Step.OpenFileSelection.ToString(), "The scanned file does not exist.");
                }
                else if (step == Step.OpenFileSelection) _storage.UserAction = UserAction.Retry;
                else if (step == Step.Welcome) _storage.UserAction = UserAction.Continue;
            });

            Assert.Equal(2, welcomes);
            Assert.Equal(Written, FeatureBytes(_devices.DaliInterface.Drivers.Single()));
            // The failed scan is expected never to reach the Failed page.
            Assert.DoesNotContain(_shown, shown => shown.StartsWith("Failed"));
        }

        [Fact]
        public void SkippingThePrinterCheckWritesNoDataLogRecordWithoutADevice()
        {
            _storage.LabelDataPrinterEnable = true;
            // A name no installed printer has, so the printer check fails.
            _storage.LabelDataPrinter = "No such printer";

            Run(CommType.CommTypeDali, "WaitForConnectedDeviceActivity", person: step =>
            {
                if (step == Step.Welcome) _storage.UserAction = UserAction.Continue;
                // Skip at ValidatePrinter lets the run go on without a printer.
                if (step == Step.ValidatePrinter) _storage.UserAction = UserAction.Skip;
            });

            // The data-logging step is expected to end successfully before the shutdown, yet with
            // no device it writes nothing, so the logs folder never comes to exist.
            Assert.Contains("Activity 'DataLoggingActivity' (DataLoggingWaitForDevice) ended: ActivityEndedWithSuccess.", _log);
            Assert.False(Directory.Exists(InFolder("logs")));
        }

        [Fact]
        public void ABatchConfiguresTwoDriversOneAfterTheOtherAndFinishes()
        {
            var second = SimulatedDevices.Load(InFolder("devices.xml")).NfcReader.Driver;
            second.Identity.DeviceIdentifier = "N-0002";
            _storage.ConfigurationMode = DeviceConfigurationMode.Batch;
            _storage.BatchSize = 2;
            // The two identifiers differ, so the unique-id check is expected to let both through.
            _storage.CheckUniqueId = true;
            _storage.DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency.PerBatch;

            // With no person the run does not wait for user input; the reader's driver is swapped
            // each time DoneAndWaitForDeviceLeaveActivity starts.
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
            // Each record carries the batch size as text.
            Assert.All(records, record => Assert.Equal("2", record.Descendants("BatchSize").Single().Value));
            Assert.Contains("The batch of 2 device(s) is finished.", _log);
        }

        [Fact]
        public void TheNfcWorkflowOutsideABatchConfiguresTheDriverAndWaitsForItToLeave()
        {
            // With no person, the run is shut down as DoneAndWaitForDeviceLeaveActivity starts,
            // after the driver has been written.
            Run(CommType.CommTypeNfcGs1, "DoneAndWaitForDeviceLeaveActivity");

            Assert.Equal(Written, FeatureBytes(_devices.NfcReader.Driver));
            Assert.Equal("Succeeded", LoggedRecords().Single().Descendants("ConfigurationResult").Single().Value);
        }

        [Fact]
        public void AFailureIsShownToThePersonWithItsMessageUntilTheyAnswer()
        {
            // The driver's name no longer matches the file while the device model is checked, so
            // the write is expected to be refused.
            _devices.DaliInterface.Drivers.Single().Identity.DeviceName = "Other driver";
            _storage.WorkflowConfiguration.CheckDeviceModel = true;

            // The reason is None, not ShutdownByClient: FinishBatchActivity never starts, so Run
            // never shuts the run down. It ends in Stop by itself after the person answers Failed.
            Assert.Equal(ExecutionDone.None, Run(CommType.CommTypeDali, "FinishBatchActivity", person: step =>
            {
                if (step == Step.Welcome || step == Step.Failed) _storage.UserAction = UserAction.Continue;
            }));

            Assert.Equal(ExitCode.DeviceDoesNotMatchFile, _storage.LastExitCode);
            Assert.Contains(_shown, shown => shown.StartsWith("Failed: The feature configuration file is meant for LED driver 40W 2.1"));
            Assert.Contains("Activity 'StopActivity' (Stop) ended: ActivityEndedWithSuccess.", _log);
        }

        [Fact]
        public void ALabelPrinterThatIsNotInstalledStopsTheRunBeforeAnyDevice()
        {
            _storage.LabelDataPrinterEnable = true;
            _storage.LabelDataPrinter = "No such printer";

            // No person answers, and the printer that cannot be found is expected to end the run
            // with PrintingFailed.
            Assert.Equal(ExecutionDone.None, Run(CommType.CommTypeDali, "FinishBatchActivity"));

            Assert.Equal(ExitCode.PrintingFailed, _storage.LastExitCode);
            // No message names IdentifyDevice, so the run ended before any device was identified.
            Assert.DoesNotContain(_log, message => message.Contains("IdentifyDevice"));
        }
    }
}
