/*
 * Refreshes the current task through the process runtime engine rather than the plain task one. It
 * needs no TaskControl, and after DoExecute Command runs any follow-up action and saves the task.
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
    /// 刷新流程
    /// </summary>
    public class RefreshProcessCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "refreshProcess";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // Returning null leaves TaskControl empty unless a caller set one.
            return null;
        }

        protected override void DoExecute()
        {
            ProcessRunTimeEngine.Refresh(Task);
        }

        public IProcessRunTimeEngine ProcessRunTimeEngine
        {
            get
            {
                // Casting the cached engine assumes the loaded task is a process flow, the only
                // case in which Command builds a process engine.
                return (IProcessRunTimeEngine)TaskRunTimeEngine;
            }
        }
    }
}
