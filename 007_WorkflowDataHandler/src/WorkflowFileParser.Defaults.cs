using CommLayerInterface;

namespace WorkflowDataHandler
{
    public partial class WorkflowFileParser
    {
        /// <summary>
        /// Sets the options a file may leave out to the protocol's defaults. NFC configures one
        /// device at a time and always identifies and verifies it; DALI keeps every option off.
        /// </summary>
        private void SetDefaultFields(CommType commType)
        {
            var singleDevice = commType == CommType.CommTypeNfcGs1;
            WriteAndVerify = singleDevice;
            IdentifyAlways = singleDevice;
        }
    }
}
