namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// A service that reaches the others through the workflow service that made it.
    /// </summary>
    public interface IBaseService
    {
        IWorkflowService WorkflowService { get; set; }
    }
}
