using System.Reflection;
using CommLayerInterface;

namespace MultiOneWorkflowGUI.Models
{
    /// <summary>
    /// What the About view tells of the program.
    /// </summary>
    public class ApplicationInformation
    {
        public string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    public static class GuiUtility
    {
        /// <summary>
        /// The name of the protocol as the GUI shows it.
        /// </summary>
        public static string GetDisplayableProtocolString(CommType commType)
        {
            switch (commType)
            {
                case CommType.CommTypeDali: return "DALI";
                case CommType.CommTypeNfcGs1: return "NFC";
                default: return commType.ToString();
            }
        }
    }
}
