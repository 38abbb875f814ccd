using System.Collections.Generic;

namespace MultiOneWorkflowGUI.ViewModels
{
    /// <summary>
    /// Object representing a chosen interface.
    /// </summary>
    public class ConnectionInterface
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionInterface" /> class.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <param name="ports">The available ports for the interface.</param>
        public ConnectionInterface(string interfaceName, List<Port> ports)
        {
            // The name is also the key used to match the interface remembered in storage.
            InterfaceName = interfaceName;
            // The list is kept as given, not copied, so changes to it show here.
            Ports = ports;
        }

        /// <summary>
        /// Gets or sets the name of the interface.
        /// </summary>
        public string InterfaceName { get; set; }

        /// <summary>
        /// Gets or sets the available ports for the interface.
        /// </summary>
        public List<Port> Ports { get; set; }

        /// <summary>
        /// Returns the name of the interface to be displayed in the GUI.
        /// </summary>
        /// <returns>The name of the interface.</returns>
        public override string ToString()
        {
            // Used as the display text in bound lists.
            return InterfaceName;
        }
    }
}
