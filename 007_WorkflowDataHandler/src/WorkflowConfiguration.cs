/*
 * Holds a workflow's settings as independent settable properties, mostly boolean switches plus two
 * strings; nothing here checks or links them, so unset flags read false and unset strings null.
 */
namespace WorkflowDataHandler
{
	public class WorkflowConfiguration
	{
		public bool IdentifyAlways { get; set; }
		public bool MultipleDeviceConfiguring { get; set; }
		public bool WriteAndVerify { get; set; }
		/// <summary>
		/// IsValid and ErrorMessage are set separately, and neither updates the other.
		/// </summary>
		public bool IsValid { get; set; }
		public bool AllMandatoryFieldsProvided { get; set; }
		public string ErrorMessage { get; set; }
		public bool IgnoreWarnings { get; set; }
		public bool CommissionAll { get; set; }
		public bool CheckDeviceModel { get; set; }
		public bool DaliFactoryNew { get; set; }
		public string EcoFactoryLinkOutputLocation { get; set; }
		public bool EcoFactoryLinkEnabled { get; set; }
		public bool CheckDevicePresent { get; set; }
	}
}
