namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// Entry point that hands out the engine's four services.
    /// </summary>
    public interface IWorkflowService
    {
        /// <summary>
        /// Returns the task-driving service declared as ITaskService.
        /// </summary>
        ITaskService GetTaskService();

        ITaskRepositoryService GetTaskRepositoryService();

        IProcessService GetProcessService();

        IProcessRepositoryService GetProcessRepositoryService();
    }
}
