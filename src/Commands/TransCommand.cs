/*
 * Transfers the current task. DoCommand gets a TaskControl from the task service's TransQuery on a
 * clone of the task. DoExecute applies it to the real task through the task runtime engine, and
 * Command then runs any follow-up and saves.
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
using dUser = VALRELIO.Workflow.Tasks.UserTask;
using nsUser = VALRELIO.Workflow.Orgs.User;
using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.Scripts.Services;
using VALRELIO.Workflow.Common;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 转办命令
    /// </summary>
    public class TransCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "trans";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // There is no Real shortcut here; the raw Parameters go to the service before they are
            // copied into the context.
            return WorkFlowService.GetTaskService().TransQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            // The context task is changed here, not the clone the query saw.
            TaskRunTimeEngine.Trans(Task, TaskControl);
        }
    }
}
