using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using NetworkLayout;
using WorkflowActivities;
using WorkflowActivities.Storage;

namespace DevLayer.Activity
{
    /// <summary>
    /// The application a device is identified for.
    /// </summary>
    public enum ApplicationProfile
    {
        Workflow,
        DALI_EDITOR,
        NFC_EDITOR
    }

    /// <summary>
    /// The application profile this program identifies devices for.
    /// </summary>
    public static class TargetApplicationProfile
    {
        public static ApplicationProfile Profile => ApplicationProfile.Workflow;
    }

    /// <summary>
    /// An activity that talks to the device through the protocol in use.
    /// </summary>
    public abstract class DeviceActivity : WorkflowActivity
    {
        protected DeviceActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.CommunicationFailed;

        protected ICommHandler Handler => Storage.CommunicationManager.GetCommunicationHandler(Storage.CommunicationType);
    }

    /// <summary>
    /// Connects the communication manager to the interface of the run's protocol.
    /// </summary>
    public class InitializeCommunicationActivity : DeviceActivity
    {
        public InitializeCommunicationActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected virtual CommType CommType => Storage.CommunicationType;

        protected override IMessagePurpose Execute()
        {
            if (Storage.CommunicationManager == null)
            {
                return Fail(ExitCode.CommunicationFailed, "The program is connected to no interface.");
            }

            Storage.CommunicationManager.Connect(CommType);
            Log("Communication over {0} initialized.", CommType);
            return new SuccessPurpose();
        }
    }

    public class InitializeNfcCommunicationActivity : InitializeCommunicationActivity
    {
        public InitializeNfcCommunicationActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override CommType CommType => CommType.CommTypeNfcGs1;
    }

    /// <summary>
    /// Ends the communication of the run.
    /// </summary>
    public class FinalizeCommunicationActivity : DeviceActivity
    {
        public FinalizeCommunicationActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Storage.CommunicationManager.Disconnect();
            Log("Communication finalized.");
            return new SuccessPurpose();
        }
    }

    public class FinalizeNfcCommunicationActivity : FinalizeCommunicationActivity
    {
        public FinalizeNfcCommunicationActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }
    }

    /// <summary>
    /// Finds the device to configure and reads its identity. Drivers without a short address get
    /// one first; with several devices the first is taken.
    /// </summary>
    public class IdentifyDeviceActivity : DeviceActivity
    {
        private readonly bool _ignoreWarnings;
        private readonly ApplicationProfile _profile;

        public IdentifyDeviceActivity(WorkflowStorage storage, bool waitForUserInput, bool ignoreWarnings, ApplicationProfile profile)
            : base(storage, waitForUserInput)
        {
            _ignoreWarnings = ignoreWarnings;
            _profile = profile;
        }

        protected override ExitCode FailureExitCode => ExitCode.DeviceNotFound;

        protected override IMessagePurpose Execute()
        {
            Storage.SetCurrentStep(nameof(Step.IdentifyDevice));
            Storage.ShortAddressAssigned = false;
            var nodes = Handler.FindDevices();
            if (nodes.Count == 0)
            {
                Handler.AssignShortAddresses();
                nodes = Handler.FindDevices();
                Storage.ShortAddressAssigned = nodes.Count > 0;
            }

            if (nodes.Count == 0)
            {
                return WaitForUserInput ? AskToRetry(Step.IdentifyDevice, "Connect a device.") : Fail(ExitCode.DeviceNotFound, "No device answers.");
            }

            if (nodes.Count > 1 && !_ignoreWarnings)
            {
                Log("{0} devices answer; the device at short address {1} is configured.", nodes.Count, nodes[0].ShortAddress);
            }

            Storage.DeviceNode = nodes[0];
            Storage.ReadDevice = Handler.Identify(nodes[0]);
            Storage.ConfigurationResult = ConfigurationResult.NotConfigured;
            Log("Device {0} ({1}) identified for {2}.", Storage.ReadDevice.DisplayName, Storage.ReadDevice.DeviceIdentifier, _profile);
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Reads the device's properties when told to; otherwise the run goes on without them.
    /// </summary>
    public class GetDevicePropertiesActivity : DeviceActivity
    {
        private readonly bool _readProperties;

        public GetDevicePropertiesActivity(WorkflowStorage storage, bool readProperties) : base(storage, false)
        {
            _readProperties = readProperties;
        }

        protected override IMessagePurpose Execute()
        {
            Storage.DeviceProperties = _readProperties ? Handler.ReadDeviceProperties(Storage.DeviceNode) : null;
            Log(_readProperties ? "Device properties read." : "Device properties are not read.");
            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Logs the identity of the device and, when told to, the properties read from it.
    /// </summary>
    public class LogDevicePropertiesActivity : DeviceActivity
    {
        private readonly bool _withProperties;

        public LogDevicePropertiesActivity(WorkflowStorage storage, bool withProperties) : base(storage, false)
        {
            _withProperties = withProperties;
        }

        protected override IMessagePurpose Execute()
        {
            var device = Storage.ReadDevice;
            Log("DeviceName: {0}; DeviceVersion: {1}; HardwareVersion: {2}; FirmwareRevision: {3}; DeviceIdentifier: {4}; TwelveNc: {5}",
                device.DeviceName, device.DeviceVersion, device.HardwareVersion, device.FirmwareRevision, device.DeviceIdentifier, device.TwelveNc);
            if (_withProperties && Storage.DeviceProperties is IPropertiesDali209 properties)
            {
                Log("Dali209TCPhysicalCoolest: {0}; Dali209TCPhysicalWarmest: {1}", properties.Dali209TCPhysicalCoolest, properties.Dali209TCPhysicalWarmest);
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Stops a device that was configured last from being taken for a new one: with user input
    /// the person is asked to connect another, otherwise it fails.
    /// </summary>
    public class IdenticalDeviceComparisonActivity : DeviceActivity
    {
        public IdenticalDeviceComparisonActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            if (Storage.ReadDevice.DeviceIdentifier != Storage.ConfiguredDeviceIdentifiers.LastOrDefault())
            {
                return new SuccessPurpose();
            }

            return WaitForUserInput ? AskToRetry(Step.IdentifyDevice, "This device has been configured already; connect the next one.")
                : Fail(ExitCode.DeviceAlreadyConfigured, "Device {0} has been configured already.", Storage.ReadDevice.DeviceIdentifier);
        }
    }

    /// <summary>
    /// Takes back the short address the run gave the device, unless the workflow commissions
    /// all devices.
    /// </summary>
    public class ResetShortAddressActivity : DeviceActivity
    {
        public ResetShortAddressActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.ShortAddressFailed;

        protected override IMessagePurpose Execute()
        {
            if (Storage.ShortAddressAssigned && !Storage.WorkflowConfiguration.CommissionAll)
            {
                Handler.SetShortAddress(Storage.DeviceNode, NetworkNode.NoShortAddress);
                Log("The short address {0} given in this run is reset.", Storage.DeviceNode.ShortAddress);
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Makes the device, or without one every device on the bus, factory new (no short address)
    /// when the workflow asks for it.
    /// </summary>
    public class DaliFactoryNewActivity : DeviceActivity
    {
        public DaliFactoryNewActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override ExitCode FailureExitCode => ExitCode.ShortAddressFailed;

        protected override IMessagePurpose Execute()
        {
            if (Storage.WorkflowConfiguration.DaliFactoryNew)
            {
                foreach (var node in Storage.DeviceNode == null ? Handler.FindDevices() : new[] { Storage.DeviceNode })
                {
                    Handler.SetShortAddress(node, NetworkNode.NoShortAddress);
                    Log("The device at short address {0} is factory new.", node.ShortAddress);
                }
            }

            return new SuccessPurpose();
        }
    }

    /// <summary>
    /// Records that the device was configured.
    /// </summary>
    public class AssignConfigurationResultActivity : WorkflowActivity
    {
        public AssignConfigurationResultActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Storage.ConfigurationResult = ConfigurationResult.Succeeded;
            Storage.ConfiguredDeviceIdentifiers.Add(Storage.ReadDevice?.DeviceIdentifier);
            Log("Configuration result: {0}.", Storage.ConfigurationResult);
            return new SuccessPurpose();
        }
    }
}
