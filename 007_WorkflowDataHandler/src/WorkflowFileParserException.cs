/*
 * Wraps the underlying error with a formatted message when a workflow file cannot be read.
 */
using System;

namespace WorkflowDataHandler
{
    public class WorkflowFileParserException : Exception
    {
        public WorkflowFileParserException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
