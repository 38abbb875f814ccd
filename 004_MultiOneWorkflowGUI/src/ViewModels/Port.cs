namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// Object representing the port settings for the MultiOne.
    /// </summary>
    public class Port
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Port" /> class.
        /// </summary>
        /// <param name="portName">Port name.</param>
        /// <param name="portId">The port identification number.</param>
        public Port(string portName, int portId)
        {
            // The name is also what is saved and matched against the remembered port.
            PortName = portName;
            // This is the position within its interface entry, not a global id.
            PortId = portId;
        }

        /// <summary>
        /// Gets or sets the name of the port.
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// Gets or sets the port identification number.
        /// </summary>
        public int PortId { get; set; }

        /// <summary>
        /// Returns the name of the port to be displayed in the GUI.
        /// </summary>
        /// <returns>The name of the port.</returns>
        public override string ToString()
        {
            // Used as the display text in bound lists.
            return PortName;
        }
    }
}
