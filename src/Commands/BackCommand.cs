/*
 * Sends the current task back to an earlier step. DoCommand fetches the TaskControl from the task
 * service's BackQuery during the before-step. DoExecute then applies it with the task runtime
 * engine before Command's after-step saves the task.
 */
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Common.Context;
using VALRELIO.Workflow.ProcessRepositoryEngines;
using VALRELIO.Workflow.ProcessRuntimeEngines;
using VALRELIO.Workflow.TaskEngines;
using VALRELIO.Workflow.Common.Messages;
using VALRELIO.Runtime.Biz;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.ProcessDataBaseProvider;
using VALRELIO.Workflow.TaskRepositoryEngines;
using VALRELIO.Workflow.Messages;
using VALRELIO.Workflow.WorkflowEngines.Service;
using VALRELIO.Workflow.ProcessRunTimeEngines;
using VALRELIO.Workflow.Outs.OrganService;
using VALRELIO.Workflow.Orgs.Services;
using VALRELIO.Workflow.ProcessInstances.Services;
using VALRELIO.Workflow.Orgs.Queries;
using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.Scripts.Services;
using VALRELIO.Workflow.Common;
using VALRELIO.Workflow.Orgs;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 退回命令
    /// </summary>
    public class BackCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "back";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // The task here is the clone DoCommand made with Task.CloneFlow, or null when no task
            // is loaded.
            return WorkFlowService.GetTaskService().BackQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            TaskRunTimeEngine.Back(Task, TaskControl);
        }
    }
}
