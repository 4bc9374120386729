using System;

namespace VALRELIO.Workflow.Common.Exceptions
{
    /// <summary>
    /// Thrown when the engine refuses an operation.
    /// </summary>
    public class WorkflowException : Exception
    {
        public WorkflowException(string message)
            : base(message)
        {
        }
    }
}
