using System.Globalization;
using System.Resources;

namespace Languages.Resources
{
    /// <summary>
    /// The workflow's messages, looked up in WorkflowStrings.resx.
    /// </summary>
    public class WorkflowStrings
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("Languages.Resources.WorkflowStrings", typeof(WorkflowStrings).Assembly));

        public static CultureInfo Culture { get; set; }

        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll => Get(nameof(WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll));
        public static string WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify => Get(nameof(WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify));
        public static string WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew => Get(nameof(WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew));
        public static string WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist => Get(nameof(WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist));
        public static string WorkflowFileValidator_InvalidProtocolProvided => Get(nameof(WorkflowFileValidator_InvalidProtocolProvided));
        public static string WorkflowFileParser_InvalidArguments => Get(nameof(WorkflowFileParser_InvalidArguments));
        public static string WorkflowFileParser_WorkflowFileNotFound => Get(nameof(WorkflowFileParser_WorkflowFileNotFound));
        public static string WorkflowFileParser_WorkflowFilePathNotFound => Get(nameof(WorkflowFileParser_WorkflowFilePathNotFound));
        public static string WorkflowCore_WorkflowFileCouldNotBeParsed => Get(nameof(WorkflowCore_WorkflowFileCouldNotBeParsed));
        public static string WorkflowFileParser_InvalidLineInFile => Get(nameof(WorkflowFileParser_InvalidLineInFile));
        public static string WorkflowFileParser_InvalidParameterInFile => Get(nameof(WorkflowFileParser_InvalidParameterInFile));
        public static string WorkflowFileParser_TooManyFieldsInFile => Get(nameof(WorkflowFileParser_TooManyFieldsInFile));
    }
}
