/*
 * Stamps the start of a device's configuration with the local time and logs it.
 */
using System;
using ActivitiesInterface;
using WorkflowActivities;
using WorkflowActivities.Storage;

namespace Traceability.Activity
{
    /// <summary>
    /// Records when the configuration starts, for the data log.
    /// </summary>
    public class TraceabilityActivity : WorkflowActivity
    {
        public TraceabilityActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
        }

        protected override IMessagePurpose Execute()
        {
            Storage.ConfigurationDateTime = DateTime.Now;
            // When no device has been read yet, the communication type names the target; "s"
            // formats the time as sortable ISO style.
            Log("Configuration of {0} started at {1:s}.", Storage.ReadDevice?.DeviceIdentifier ?? Storage.CommunicationType.ToString(), Storage.ConfigurationDateTime);
            return new SuccessPurpose();
        }
    }
}
