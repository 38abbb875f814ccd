/*
 * Parses the command line into a WorkflowStorage, then loads the workflow configuration. It loads
 * the simulated devices file, connects a CommunicationManager to its DALI interface and NFC
 * reader, and runs the workflow from CliStateMachineFactory. Each problem found before the run
 * ends with its own exit code. After the run, the drivers' state is saved back to the devices
 * file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using StateMachineHandler;
using StateMachineHandler.WorkflowCliStateMachineFactories;
using Stubs;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace WorkflowCli
{
    /// <summary>
    /// The command-line start of the workflows: fills a storage from the arguments, connects the
    /// communication manager to the interfaces, runs the workflow the CLI factory picks, prints
    /// what each activity logs and exits with the run's exit code.
    /// </summary>
    public static class Program
    {
        private const string USAGE = "Usage: WorkflowCli --protocol dali|nfc [--feature-file PATH] [--workflow-file PATH] " +
            "[--identify-only] [--schedule PATH] [--datalog FOLDER] [--label-data FOLDER]";

        /// <summary>
        /// Main takes the devices file path from the SimulatedDevicesFile app setting and writes to
        /// the console.
        /// </summary>
        public static int Main(string[] args) => Run(args, ConfigurationManager.AppSettings["SimulatedDevicesFile"], Console.Out);

        /// <summary>
        /// Runs with the simulated drivers of the devices file, and writes them back to it.
        /// </summary>
        public static int Run(string[] args, string devicesFile, TextWriter output)
        {
            var storage = new WorkflowStorage();
            // An option with a value uses two entries; the i++ at the end of the loop skips the
            // value.
            for (var i = 0; i < args.Length; i++)
            {
                // The last argument has no value. The `when value != null` guards then send it to
                // default, which prints the usage.
                var value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    // A --protocol value other than "dali" or "nfc" matches no case and also ends
                    // in the usage.
                    case "--protocol" when value == "dali": storage.CommunicationType = CommType.CommTypeDali; break;
                    case "--protocol" when value == "nfc": storage.CommunicationType = CommType.CommTypeNfcGs1; break;
                    case "--feature-file" when value != null: storage.FileLocation = value; break;
                    case "--workflow-file" when value != null:
                        storage.UseWorkflowConfigFile = true;
                        storage.WorkflowConfigurationFileLocation = value;
                        break;
                    case "--schedule" when value != null: storage.SchedulerFileLocation = value; break;
                    case "--datalog" when value != null:
                        storage.DataLoggingEnabled = true;
                        storage.DataLoggingFileLocation = value;
                        break;
                    case "--label-data" when value != null: storage.LabelDataFileLocation = value; break;
                    // continue skips the i++ because this flag takes no value.
                    case "--identify-only":
                        storage.IdentifyOnly = true;
                        continue;
                    default:
                        output.WriteLine(USAGE);
                        return (int)ExitCode.UnexpectedError;
                }

                i++;
            }

            // A run needs a protocol; without one the usage is printed.
            if (storage.CommunicationType == CommType.CommTypeNoCommunication)
            {
                output.WriteLine(USAGE);
                return (int)ExitCode.UnexpectedError;
            }

            try
            {
                // Only parser and argument errors become WorkflowFileInvalid; any other exception
                // is not caught here.
                storage.LoadWorkflowConfiguration();
            }
            catch (Exception exception) when (exception is WorkflowFileParserException || exception is ArgumentException)
            {
                output.WriteLine(exception.Message);
                return (int)ExitCode.WorkflowFileInvalid;
            }

            if (!File.Exists(devicesFile))
            {
                output.WriteLine("The devices file '{0}' does not exist.", devicesFile);
                return (int)ExitCode.CommunicationFailed;
            }

            var devices = SimulatedDevices.Load(devicesFile);
            storage.CommunicationManager = new CommunicationManager(devices.DaliInterface, devices.NfcReader);
            var exitCode = Run(storage, output);
            // The devices are saved even after a failed run, so changes such as short addresses or
            // written memory carry into the next run.
            devices.Save(devicesFile);
            return exitCode;
        }

        /// <summary>
        /// Builds the workflow's state machine, runs it to its end and gives the exit code.
        /// </summary>
        public static int Run(WorkflowStorage storage, TextWriter output)
        {
            var factory = new CliStateMachineFactory(storage);
            var stateMachine = factory.GetStateMachine(storage, false, storage.WorkflowConfiguration.IgnoreWarnings);
            factory.ModifyStateMachine(stateMachine, storage, false);
            var executor = new WorkflowSingleShotExecutor(stateMachine);
            var done = new ManualResetEventSlim();
            executor.LoggableEvent += (sender, e) =>
            {
                // The lock makes each log line a single write to the shared writer.
                lock (output)
                {
                    output.WriteLine(e.Message);
                }
            };
            executor.Done += (sender, e) => done.Set();
            executor.Start();
            // This blocks until the executor raises Done; the exit code is then read from the
            // storage the activities filled.
            done.Wait();
            return (int)storage.LastExitCode;
        }
    }
}
