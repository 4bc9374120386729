/*
 * Pauses the process behind the current task. The control comes from the task's own fields when
 * Real is set, or otherwise from the process service's PauseQuery on a clone. DoExecute hands that
 * control to the process runtime engine before the task is saved.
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
    /// 暂停流程
    /// </summary>
    public class PauseProcessCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "pauseProcess";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // At this point Real can only come from an exact "real=true" parameter or a "real"
            // value already in the context, since parameters are copied to the context after this
            // query.
            if (Real)
                return DoCreateDefaultTaskControl();
            else
                return WorkFlowService.GetProcessService().PauseQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            ProcessRunTimeEngine.PauseProcess(TaskControl);
        }

        public IProcessRunTimeEngine ProcessRunTimeEngine
        {
            get
            {
                // The cast requires the engine built for a process-flow task, the only task type
                // for which Command creates a process engine.
                return (IProcessRunTimeEngine)TaskRunTimeEngine;
            }
        }
    }
}
