/*
 * Three device steps that work on the shared WorkflowStorage: one stops a device that is OEM
 * write-protected, and the other two raise and then lower the device's access level through the
 * same Handler call, passing true or false.
 */
using ActivitiesInterface;
using DevLayer.Activity;
using WorkflowActivities.Storage;

namespace Security.Activity
{
    /// <summary>
    /// Stops the configuration of a device whose OEM write protection is on.
    /// </summary>
    public class HandleOwpActivity : DeviceActivity
    {
        public HandleOwpActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            // Storage.ReadDevice must be set before this runs, because PrepareSystemActivity
            // clears it to null at the start of each run.
            if (Storage.ReadDevice.OemWriteProtected)
            {
                // The early return skips the log below, so only devices that pass get the success
                // message.
                return Fail(ExitCode.OemWriteProtected, "Device {0} is OEM write-protected.", Storage.ReadDevice.DisplayName);
            }

            Log("Device {0} is not OEM write-protected.", Storage.ReadDevice.DisplayName);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Raises the device's access level for the configuration.
    /// </summary>
    public class SetAccessLevelActivity : DeviceActivity
    {
        public SetAccessLevelActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Handler.SetAccessLevel(Storage.DeviceNode, true);
            Log("Access level raised.");
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Lowers the device's access level after the configuration.
    /// </summary>
    public class ResetAccessLevelActivity : DeviceActivity
    {
        public ResetAccessLevelActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            // Like the raise, this uses Storage.DeviceNode, which PrepareSystemActivity also
            // resets to null.
            Handler.SetAccessLevel(Storage.DeviceNode, false);
            Log("Access level reset.");
            return new SuccessPurpose();
        }
    }
}
