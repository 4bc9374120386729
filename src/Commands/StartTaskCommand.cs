/*
 * Starts a task. No TaskControl is queried; DoExecute lets the task runtime engine start one and
 * stores the returned task as the context Task. Command's after-step then runs any follow-up
 * action and saves that new task.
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

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 任务启动命令
    /// </summary>
    public class StartTaskCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "startTask";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // TaskControl stays null here unless a caller put one in the context, and Start
            // receives whatever is there.
            return null;
        }

        protected override void DoExecute()
        {
            Task = TaskRunTimeEngine.Start(TaskControl);
        }
    }
}
