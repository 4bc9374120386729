/*
 * Plays the process behind the current task. The before-step takes the control from the task's own
 * fields when Real is set, or otherwise from the process service's PlayQuery on a clone. DoExecute
 * gives that control to the process runtime engine, and Command then runs any follow-up and saves
 * the task.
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
    /// 流程启动命令
    /// </summary>
    public class PlayProcessCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "playProcess";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // With Real set, DoCreateDefaultTaskControl copies the type, kind, process and unit
            // fields from the context task instead of calling PlayQuery.
            if (Real)
                return DoCreateDefaultTaskControl();
            else
                return WorkFlowService.GetProcessService().PlayQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            ProcessRunTimeEngine.PlayProcess(TaskControl);
        }

        public IProcessRunTimeEngine ProcessRunTimeEngine
        {
            get
            {
                // The cast assumes the cached engine was created for a process-flow task.
                return (IProcessRunTimeEngine)TaskRunTimeEngine;
            }
        }

    }
}
