using System;
using System.Linq;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace DevLayer.Activity
{
    /// <summary>
    /// Shows a step and, with user input, waits until the person says to go on, or until the step
    /// is done by itself; a cancel cancels. Without user input it goes on at once.
    /// </summary>
    public abstract class PersonStepActivity : DeviceActivity
    {
        private readonly Step _step;
        private readonly string _message;

        protected PersonStepActivity(WorkflowStorage storage, bool waitForUserInput, Step step, string message) : base(storage, waitForUserInput)
        {
            _step = step;
            _message = message;
        }

        protected override IMessagePurpose Execute()
        {
            Log(_message);
            if (!WaitForUserInput)
            {
                return new SuccessPurpose();
            }

            return PurposeOf(AskUser(_step, _message, DoneByItself));
        }

        /// <summary>
        /// Whether the step is done without the person's answer: the discovery of devices is, as
        /// soon as the communication manager finds one.
        /// </summary>
        private Func<bool> DoneByItself => _step == Step.DiscoverDevices ? () => Handler.FindDevices().Count > 0 : null;
    }

    /// <summary>
    /// Waits until the person has connected a device to the bus.
    /// </summary>
    public class WaitForConnectedDeviceActivity : PersonStepActivity
    {
        public WaitForConnectedDeviceActivity(WorkflowStorage storage, bool waitForUserInput)
            : base(storage, waitForUserInput, Step.DiscoverDevices, "Connect the device.")
        {
        }
    }

    /// <summary>
    /// Waits until the person has placed a device on the NFC reader.
    /// </summary>
    public class WaitForDeviceActivity : PersonStepActivity
    {
        public WaitForDeviceActivity(WorkflowStorage storage, bool waitForUserInput)
            : base(storage, waitForUserInput, Step.DiscoverDevices, "Place the device on the reader.")
        {
        }
    }

    /// <summary>
    /// Tells that the device is done and waits until the person has connected the next one.
    /// </summary>
    public class DoneAndConnectNextDeviceActivity : PersonStepActivity
    {
        public DoneAndConnectNextDeviceActivity(WorkflowStorage storage, bool waitForUserInput)
            : base(storage, waitForUserInput, Step.DeviceDone, "The device is done; connect the next one.")
        {
        }
    }

    /// <summary>
    /// Tells that the device is done and waits until the person has taken it off the reader.
    /// </summary>
    public class DoneAndWaitForDeviceLeaveActivity : PersonStepActivity
    {
        public DoneAndWaitForDeviceLeaveActivity(WorkflowStorage storage, bool waitForUserInput)
            : base(storage, waitForUserInput, Step.DeviceDone, "The device is done; take it off the reader.")
        {
        }
    }

    /// <summary>
    /// Checks that the device identified before still answers, for a workflow that does not
    /// identify each device again.
    /// </summary>
    public class CheckIfDevicePresentActivity : DeviceActivity
    {
        public CheckIfDevicePresentActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            if (Handler.FindDevices().Any(node => node.ShortAddress == Storage.DeviceNode.ShortAddress))
            {
                Log("Device at short address {0} is present.", Storage.DeviceNode.ShortAddress);
                return new SuccessPurpose();
            }

            return WaitForUserInput ? AskToRetry(Step.DiscoverDevices, "Connect the device.")
                : Fail(ExitCode.DeviceNotFound, "No device answers at short address {0}.", Storage.DeviceNode.ShortAddress);
        }
    }

    /// <summary>
    /// Refuses a device whose unique id was configured before in this session, when the workflow
    /// checks unique ids.
    /// </summary>
    public class UniqueIdCheckActivity : DeviceActivity
    {
        public UniqueIdCheckActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            var identifier = Storage.ReadDevice.DeviceIdentifier;
            if (!Storage.CheckUniqueId || !Storage.ConfiguredDeviceIdentifiers.Contains(identifier))
            {
                return new SuccessPurpose();
            }

            return WaitForUserInput ? AskToRetry(Step.IdentifyDevice, "This device has been configured already; place another one.")
                : Fail(ExitCode.DeviceAlreadyConfigured, "Device {0} has been configured already.", identifier);
        }
    }
}
