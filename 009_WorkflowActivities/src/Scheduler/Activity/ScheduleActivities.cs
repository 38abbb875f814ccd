/*
 * Turns a schedule file into memory-bank commands and sends them to devices by short address.
 * LoadScheduleFileActivity puts the file's command lines in Storage.ScheduleLines.
 * CheckSchedulerActivity parses them into Storage.Schedule. ExecuteScheduleActivity sends that
 * list, in order, through the handler of the run's protocol. These activities share state only
 * through WorkflowStorage, so they must run in that order.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ActivitiesInterface;
using DevLayer.Activity;
using NetworkLayout;
using WorkflowActivities;
using WorkflowActivities.Storage;

namespace Scheduler.Activity
{
    /// <summary>
    /// One fixed command of a schedule file: "unlock address bank", "lock address bank" or
    /// "write address bank first hexbytes".
    /// </summary>
    public class ScheduleCommand
    {
        public string Command { get; set; }

        public byte Address { get; set; }

        public ushort Bank { get; set; }

        public byte First { get; set; }

        public byte[] Data { get; set; }

        /// <summary>
        /// Reads a line of a schedule file; a line that is no command throws FormatException.
        /// </summary>
        public static ScheduleCommand Parse(string line)
        {
            // Fields may be separated by any run of spaces or tabs. A line from
            // LoadScheduleFileActivity is trimmed and non-empty, so fields[0] always exists.
            var fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var command = new ScheduleCommand { Command = fields[0].ToLowerInvariant() };
            // write takes five fields (command, address, bank, first, hex bytes); lock and unlock
            // take three. For example, "write 3 1 4 0A0B" has five fields.
            var count = command.Command == "write" ? 5 : 3;
            // The field count is checked before any number is parsed, so "lock 3" is rejected here
            // as a line with two fields.
            if ((command.Command != "write" && command.Command != "lock" && command.Command != "unlock") || fields.Length != count)
            {
                throw new FormatException(string.Format("'{0}' is no schedule command.", line));
            }

            // byte.Parse allows 0 to 255. A number outside that range throws OverflowException
            // rather than FormatException.
            command.Address = byte.Parse(fields[1], CultureInfo.InvariantCulture);
            command.Bank = ushort.Parse(fields[2], CultureInfo.InvariantCulture);
            if (count == 5)
            {
                command.First = byte.Parse(fields[3], CultureInfo.InvariantCulture);
                // Each pair of hex characters becomes one byte: "0A0B" gives 0x0A, 0x0B. Length /
                // 2 rounds down, so "0A0" gives only 0x0A.
                command.Data = Enumerable.Range(0, fields[4].Length / 2).Select(i => Convert.ToByte(fields[4].Substring(i * 2, 2), 16)).ToArray();
            }

            return command;
        }
    }

    /// <summary>
    /// Reads the lines of the schedule file, leaving out blank lines and # comments. Without a
    /// schedule file there is nothing to read.
    /// </summary>
    public class LoadScheduleFileActivity : WorkflowActivity
    {
        public LoadScheduleFileActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.ScheduleFileInvalid;

        protected override IMessagePurpose Execute()
        {
            // A single-shot scheduler file, when one is set, is used instead of the scheduler
            // file.
            var path = string.IsNullOrEmpty(Storage.SingleShotSchedulerFileLocation) ? Storage.SchedulerFileLocation : Storage.SingleShotSchedulerFileLocation;
            // The lines are cleared before the empty-path return, so a run without a schedule file
            // keeps no lines from an earlier load.
            Storage.ScheduleLines.Clear();
            if (string.IsNullOrEmpty(path))
            {
                return new SuccessPurpose();
            }

            if (!File.Exists(path))
            {
                return Fail(ExitCode.ScheduleFileInvalid, "The schedule file '{0}' does not exist.", path);
            }

            // Everything from the first # is cut off and the rest is trimmed. For example, "lock 3
            // 1 # bank" becomes "lock 3 1", and a line holding only a comment is dropped.
            Storage.ScheduleLines.AddRange(File.ReadAllLines(path).Select(line => line.Split('#')[0].Trim()).Where(line => line.Length > 0));
            Log("Schedule file '{0}' loaded: {1} line(s).", path, Storage.ScheduleLines.Count);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Checks that every line of the schedule is a command and keeps the commands.
    /// </summary>
    public class CheckSchedulerActivity : WorkflowActivity
    {
        public CheckSchedulerActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.ScheduleFileInvalid;

        protected override IMessagePurpose Execute()
        {
            // Storage.Schedule is assigned only after every line has parsed. If one line throws,
            // the previous schedule stays in place.
            Storage.Schedule = Storage.ScheduleLines.Select(ScheduleCommand.Parse).ToList();
            Log("The schedule holds {0} command(s).", Storage.Schedule.Count);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Sends the schedule's commands to the devices in their order.
    /// </summary>
    public class ExecuteScheduleActivity : DeviceActivity
    {
        public ExecuteScheduleActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.ScheduleFailed;

        protected override IMessagePurpose Execute()
        {
            foreach (var command in Storage.Schedule)
            {
                // The node carries only the command's address, so each command goes to that short
                // address and not to Storage.DeviceNode.
                var node = new NetworkNode { ShortAddress = command.Address };
                switch (command.Command)
                {
                    case "unlock": Handler.UnlockMemoryBank(command.Bank, node); break;
                    case "lock": Handler.LockMemoryBank(command.Bank, node); break;
                    // Parse lets only write, lock and unlock through, so this branch handles
                    // write, with First and Data set.
                    default: Handler.WriteMemoryBank(command.Bank, command.First, command.Data, node); break;
                }

                Log("{0} memory bank {1} of device {2}.", command.Command, command.Bank, command.Address);
            }

            return new SuccessPurpose();
        }
    }
}
