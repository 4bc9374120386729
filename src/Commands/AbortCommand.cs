/*
 * Aborts a single task. In the before-step DoCommand gets a TaskControl through DoGetTaskControl.
 * DoExecute then hands the task and that control to the task runtime engine. After that, Command's
 * after-step runs any "nextAction" follow-up and saves the task.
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
using System.Dynamic;
using VALRELIO.Workflow.Tasks.Db;
using VALRELIO.Workflow.Common;
using VALRELIO.Workflow.Orgs;


namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 取消命令
    /// </summary>
    public class AbortCommand : DoCommand
    {

        protected override string DoGetName()
        {
            return "abort";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // When Real is set, by a "real=true" parameter or a "real" context value of "true",
            // the task service's AbortQuery is skipped. The control is then copied from the type,
            // kind, process and unit fields of the context task.
            if (Real)
                return DoCreateDefaultTaskControl();
            else
                return WorkFlowService.GetTaskService().AbortQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            TaskRunTimeEngine.Abort(Task, TaskControl);
        }
    }
}
