/*
 * Completes the current task. It needs no TaskControl; DoExecute asks the task runtime engine to
 * execute the task with status Completed, after which Command runs any "nextAction" follow-up and
 * saves the task.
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
    /// 完成命令
    /// </summary>
    public class FinishCommand: DoCommandWithoutControl
    {
        protected override string DoGetName()
        {
            return "finish";
        }

        protected override void DoExecute()
        {
            // The status is fixed here; no parameter chooses another one.
            TaskRunTimeEngine.Execute(Task, TaskStatus.Completed); 
        }
    }
}
