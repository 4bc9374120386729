using VALRELIO.Workflow.TaskEngines;

using VALRELIO.Workflow.TaskRepositoryEngines;

using VALRELIO.Workflow.ProcessRuntimeEngines;

using VALRELIO.Workflow.ProcessRepositoryEngines;

using VALRELIO.Workflow.WorkflowEngines.Service;

using VALRELIO.Workflow.Common.Context;
using VALRELIO.Workflow.Common.Exceptions;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// Entry point to the task, task repository, process and process repository services.
    /// </summary>
    /// <remarks>
    /// Entry point that hands out the engine's four services.
    /// </remarks>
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
