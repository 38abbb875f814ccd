/*
 * Selects a workflow file validator by comm type: DALI and NFC GS1 each get their own validator,
 * and every other value gets NullWorkflowFileValidatorStrategy.
 */
using CommLayerInterface;

namespace WorkflowDataHandler
{
    public static class WorkflowFileValidatorStrategy
    {
        public static IWorkflowFileValidator GetWorkflowFileValidator(CommType commType)
        {
            if (commType == CommType.CommTypeDali)
                return new DaliWorkflowFileValidatorStrategy();

            if (commType == CommType.CommTypeNfcGs1)
                return new NfcWorkflowFileValidatorStrategy();

            return new NullWorkflowFileValidatorStrategy();
        }
    }
}
