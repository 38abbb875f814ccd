using CommLayerInterface;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// Object representing a chosen protocol.
    /// </summary>
    public class Protocol
    {
        /// <summary>
        /// The port label is the text used for the port caption of this protocol.
        /// </summary>
        public Protocol(string protocolName, CommType protocolCommType, string portLabelValue)
        {
            ProtocolName = protocolName;
            ProtocolCommType = protocolCommType;

            PortLabelValue = portLabelValue;
        }

        /// <summary>
        /// Gets or sets the name of the protocol.
        /// </summary>
        public string ProtocolName { get; set; }

        /// <summary>
        /// Gets or sets the label value for the chosen port.
        /// </summary>
        public string PortLabelValue { get; set; }

        /// <summary>
        /// Gets or sets the communication type of the protocol.
        /// </summary>
        public CommType ProtocolCommType { get; set; }

        /// <summary>
        /// Returns the name of the protocol to be displayed in the GUI.
        /// </summary>
        /// <returns>The name of the protocol.</returns>
        public override string ToString()
        {
            // Used as the text when the object is bound to a combo box.
            return ProtocolName;
        }
    }
}
