/*
 * Changes the current task according to a TaskControl. DoCommand gets the control in its
 * before-step from the task service's ChangeQuery on a clone of the task. DoExecute passes the
 * real task and that control to the task runtime engine, after which the task is saved.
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
    /// 变更命令
    /// </summary>
    public class ChangeCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "change";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // This query runs before Command copies the parameters into the context, so it sees
            // them only through this array.
            return WorkFlowService.GetTaskService().ChangeQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            // The context task is changed here, not the clone the control was built from.
            TaskRunTimeEngine.Change(Task, TaskControl);
        }
    }
}
