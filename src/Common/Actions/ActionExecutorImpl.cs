using VALRELIO.Workflow.Common.Context;

namespace VALRELIO.Workflow.Common.Actions
{
    /// <summary>
    /// Runs an action with its context as the current one, and puts the outer current context back
    /// when it ends, so an action run from inside another leaves the outer one as it was.
    /// </summary>
    public class ActionExecutorImpl
    {
        public void Execute(ActionImpl action)
        {
            WorkflowContext outer = WorkflowContextManager.WorkflowContext;
            WorkflowContextManager.WorkflowContext = action.Context;
            try
            {
                action.DoRun();
            }
            finally
            {
                WorkflowContextManager.WorkflowContext = outer;
            }
        }
    }
}
