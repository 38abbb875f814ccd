/*
 * Holds the workflow settings a parser fills in and fixes the call order. ParseWorkflowFile resets
 * every property to false or empty, then hands the file location and comm type to the subclass's
 * Parse. Mandatory fields are settable only by subclasses, while the additional ones are public.
 */
using CommLayerInterface;
using Languages;

namespace WorkflowDataHandler
{
    public abstract class WorkflowFileParserBase
    {
        // Mandatory fields
        public bool WriteAndVerify { get; protected set; }
        public bool IdentifyAlways { get; protected set; }
        public bool MultipleDeviceConfiguring { get; protected set; }
        public bool CommissionAll { get; protected set; }
        public bool CheckDeviceModel { get; protected set; }
        public bool DaliFactoryNew { get; protected set; }
        public string EcoFactoryLinkOutputLocation { get; protected set; }
        public bool EcoFactoryLinkEnabled { get; protected set; }
        public bool CheckDevicePresent { get; protected set; }

        // Additionals
        public bool AllMandatoryFieldsProvided { get; set; }
        public bool LabelDataPrinterEnable { get; set; }
        public string LabelDataPrinter { get; set; }
        public string LabelDataLabel { get; set; }

        /// <summary>
        /// Resetting first means values from an earlier call never carry into this one, even when
        /// Parse reads nothing.
        /// </summary>
        public void ParseWorkflowFile(string fileLocation, CommType commType)
        {
            ResetFields();
            Parse(fileLocation, commType);
        }

        private void ResetFields()
        {
            // The parser never sets this to true; it is only reset on each parse.
            AllMandatoryFieldsProvided = false;

            WriteAndVerify = false;
            IdentifyAlways = false;
            MultipleDeviceConfiguring = false;
            CommissionAll = false;
            CheckDeviceModel = false;
            DaliFactoryNew = false;
            EcoFactoryLinkEnabled = false;
            EcoFactoryLinkOutputLocation = string.Empty;
            CheckDevicePresent = false;
            LabelDataPrinterEnable = false;
            LabelDataPrinter = string.Empty;
            LabelDataLabel = string.Empty;
        }

        /// <summary>
        /// Implementations read the file and assign the protected setters above; they are called
        /// only after ResetFields.
        /// </summary>
        protected abstract void Parse(string fileLocation, CommType commType);
    }
}
