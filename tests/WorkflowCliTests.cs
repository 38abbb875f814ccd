/*
 * Runs WorkflowCli.Program.Run end to end against the simulated devices described in the example
 * folder's devices.xml and checks the exit code, the text written to a StringWriter, and the
 * driver state afterwards. Tests that need a different device first load devices.xml, edit it and
 * save it before the run. The driver state is read back by loading devices.xml again, so each
 * check sees what the run saved. Failure cases pin the exit code together with the activity or
 * message that produced it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The command-line workflows as the program runs them: arguments → storage →
    /// CliStateMachineFactory → executor → activities → communication manager → the simulated
    /// drivers of the README example's devices file.
    /// </summary>
    public class WorkflowCliTests : ExampleFolder
    {
        /// <summary>
        /// Memory bank number read by FeatureBytes and by the lock checks; the bad schedule below
        /// names the same number in its unlock line.
        /// </summary>
        private const ushort FEATURE_BANK = 25621;

        /// <summary>
        /// Collects everything the run logs; assertions search it as one string.
        /// </summary>
        private readonly StringWriter _output = new StringWriter();

        /// <summary>
        /// The devices file path is passed on every run, so the simulated drivers start from it and
        /// the changes they record end up in it.
        /// </summary>
        private int Run(params string[] args) => WorkflowCli.Program.Run(args, InFolder("devices.xml"), _output);

        /// <summary>
        /// Loads a new copy each call, so edits only reach a run after Save.
        /// </summary>
        private SimulatedDevices Devices() => SimulatedDevices.Load(InFolder("devices.xml"));

        /// <summary>
        /// Takes bytes 4 to 9 of the feature bank (Skip 4, Take 6), the range a successful write
        /// changes.
        /// </summary>
        private static byte[] FeatureBytes(SimulatedDaliDriver driver) => driver.MemoryBank(FEATURE_BANK).Skip(4).Take(6).ToArray();

        /// <summary>
        /// The six bytes that every successful feature-file or schedule run leaves in that range.
        /// </summary>
        private static readonly byte[] Written = { 0x00, 0x99, 0x01, 0x72, 0x00, 0xFA };

        [Fact]
        public void ADaliRunWritesTheFeatureFileToTheDriverVerifiesReadsBackAndLogsIt()
        {
            // Full Dali run with a feature file, a workflow file and a datalog folder, so writing,
            // verifying, locking and logging all take place.
            var exitCode = Run("--protocol", "dali", "--feature-file", InFolder("feature.xml"), "--workflow-file", InFolder("workflow.txt"), "--datalog", InFolder("logs"));

            Assert.Equal(0, exitCode);
            var driver = Devices().DaliInterface.Drivers.Single();
            Assert.Equal(Written, FeatureBytes(driver));
            Assert.True(driver.IsLocked(FEATURE_BANK));
            var log = _output.ToString();
            Assert.Contains("Feature Dali209 verified.", log);
            Assert.Contains("CCTCoolest=153", log);
            Assert.Contains("'StopActivity' (Stop) ended: ActivityEndedWithSuccess", log);
            // Exactly one file in the logs folder must match the device-identifier pattern; Single
            // fails on zero or several.
            var record = XDocument.Load(Directory.GetFiles(InFolder("logs"), "D-0001_2*.xml").Single()).Root.Element("Datalogging");
            Assert.Equal("Succeeded", record.Descendants("ConfigurationResult").Single().Value);
            Assert.Equal("250", record.Descendants("PowerOnCCTDali209").Single().Value);
            Assert.Equal("Yes", record.Descendants("Verify").Single().Value);
        }

        [Fact]
        public void AnIdentifyOnlyRunLogsTheDeviceAndWritesNothing()
        {
            // Snapshot taken before the run, so an unchanged range proves that identify-only wrote
            // nothing.
            var before = FeatureBytes(Devices().DaliInterface.Drivers.Single());

            Assert.Equal(0, Run("--protocol", "dali", "--identify-only"));

            Assert.Contains("DeviceIdentifier: D-0001; TwelveNc: 929001234567", _output.ToString());
            Assert.Equal(before, FeatureBytes(Devices().DaliInterface.Drivers.Single()));
        }

        [Fact]
        public void AnNfcRunConfiguresTheDriverInTheReadersField()
        {
            // NFC run without a workflow file; the same bytes land in the driver held by the
            // reader.
            Assert.Equal(0, Run("--protocol", "nfc", "--feature-file", InFolder("feature.xml")));

            Assert.Equal(Written, FeatureBytes(Devices().NfcReader.Driver));
            Assert.Contains("identified for NFC_EDITOR", _output.ToString());
        }

        [Fact]
        public void AScheduleRunSendsItsCommandsToTheBus()
        {
            // A schedule run ends with the same bytes and lock state as a feature-file run.
            Assert.Equal(0, Run("--protocol", "dali", "--schedule", InFolder("schedule.txt")));

            var driver = Devices().DaliInterface.Drivers.Single();
            Assert.Equal(Written, FeatureBytes(driver));
            Assert.True(driver.IsLocked(FEATURE_BANK));
        }

        [Fact]
        public void AFeatureFileForAnotherDeviceEndsInTheFailureRouteWithItsExitCode()
        {
            var devices = Devices();
            // A changed DeviceVersion makes the driver differ from the feature file, so the match
            // check fails with exit code 7 and the write activity never runs.
            devices.DaliInterface.Drivers.Single().Identity.DeviceVersion = "3.0";
            devices.Save(InFolder("devices.xml"));

            Assert.Equal(7, Run("--protocol", "dali", "--feature-file", InFolder("feature.xml"), "--workflow-file", InFolder("workflow.txt")));

            Assert.Contains("'CheckIfDeviceMatchesFileActivity' (CheckIfFeaturesMatchFile) ended: ActivityEndedWithFailure", _output.ToString());
            Assert.Contains("exit code 7 (DeviceDoesNotMatchFile)", _output.ToString());
            Assert.DoesNotContain("WriteFeatureData", _output.ToString());
        }

        [Fact]
        public void AMissingFeatureFileEndsTheRunWithItsExitCode()
        {
            Assert.Equal(3, Run("--protocol", "dali", "--feature-file", InFolder("missing.xml")));
            Assert.Contains("exit code 3 (FeatureFileDoesnotExist)", _output.ToString());
        }

        [Fact]
        public void AWorkflowConfigurationTheProtocolRejectsStopsThePreparation()
        {
            // The Dali protocol rejects this combination, so PrepareSystem fails with exit code 2;
            // a value that is neither true nor false also yields 2.
            File.WriteAllText(InFolder("conflict.txt"), "dalimultidevice=true\ndaliverify=true\n");

            Assert.Equal(2, Run("--protocol", "dali", "--feature-file", InFolder("feature.xml"), "--workflow-file", InFolder("conflict.txt")));
            Assert.Contains("'PrepareSystemActivity' (PrepareSystem) ended: ActivityEndedWithFailure", _output.ToString());

            File.WriteAllText(InFolder("unknown.txt"), "daliverify=maybe\n");
            Assert.Equal(2, Run("--protocol", "dali", "--workflow-file", InFolder("unknown.txt")));
        }

        [Fact]
        public void AnOemWriteProtectedDriverIsNotWritten()
        {
            var devices = Devices();
            var driver = devices.DaliInterface.Drivers.Single();
            // With the OEM write-protect flag set, the run exits with 11 and the byte range stays
            // as it was.
            driver.Identity.OemWriteProtected = true;
            var before = FeatureBytes(driver);
            devices.Save(InFolder("devices.xml"));

            Assert.Equal(11, Run("--protocol", "dali", "--feature-file", InFolder("feature.xml")));
            Assert.Equal(before, FeatureBytes(Devices().DaliInterface.Drivers.Single()));
        }

        [Fact]
        public void ADriverWithoutShortAddressGetsOneForTheRunUnlessAllAreCommissioned()
        {
            var devices = Devices();
            // The first run writes even though the saved address is 255 and leaves it at 255;
            // commissionall saves address 0; factorynew, starting from that 0, saves 255 again.
            devices.DaliInterface.Drivers.Single().ShortAddress = 255;
            devices.Save(InFolder("devices.xml"));

            Assert.Equal(0, Run("--protocol", "dali", "--feature-file", InFolder("feature.xml")));
            Assert.Equal(Written, FeatureBytes(Devices().DaliInterface.Drivers.Single()));
            Assert.Equal(255, Devices().DaliInterface.Drivers.Single().ShortAddress);

            File.WriteAllText(InFolder("commission.txt"), "dalicommissionall=true\n");
            Assert.Equal(0, Run("--protocol", "dali", "--feature-file", InFolder("feature.xml"), "--workflow-file", InFolder("commission.txt")));
            Assert.Equal(0, Devices().DaliInterface.Drivers.Single().ShortAddress);

            File.WriteAllText(InFolder("factorynew.txt"), "dalifactorynew=true\n");
            Assert.Equal(0, Run("--protocol", "dali", "--feature-file", InFolder("feature.xml"), "--workflow-file", InFolder("factorynew.txt")));
            Assert.Equal(255, Devices().DaliInterface.Drivers.Single().ShortAddress);
        }

        [Fact]
        public void AScheduleLineThatIsNoCommandFailsTheCheckBeforeAnythingIsSent()
        {
            // "erase 5" is not a command, so the whole schedule fails its check with exit code 16
            // and the valid unlock line before it is never sent.
            File.WriteAllText(InFolder("bad.txt"), "unlock 5 25621\nerase 5\n");

            Assert.Equal(16, Run("--protocol", "dali", "--schedule", InFolder("bad.txt")));
            Assert.DoesNotContain("unlock memory bank", _output.ToString());
        }
    }
}
