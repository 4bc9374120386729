/*
 * Aborts the whole process behind the current task. The before-step builds a TaskControl, either
 * from the task's own fields when Real is set or from the process service's AbortQuery on a clone
 * of the task. DoExecute passes that control to the process runtime engine, and Command then saves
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
using System.Dynamic;
using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.Scripts.Services;
using VALRELIO.Workflow.Tasks.Db;
using VALRELIO.Workflow.Common;
using VALRELIO.Workflow.Model;
using VALRELIO.Workflow.Orgs;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 取消命令
    /// </summary>
    public class AbortProcessCommand : DoCommand
    {

        protected override string DoGetName()
        {
            return "abortProcess";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            if (Real)
                return DoCreateDefaultTaskControl();
            else
                return WorkFlowService.GetProcessService().AbortQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            // Only the control is passed here, so the engine must already hold the process. For a
            // process-flow task, Command builds that engine with the stored definition and an
            // instance loaded from the task.
            ProcessRunTimeEngine.AbortProcess(TaskControl);
        }

        public IProcessRunTimeEngine ProcessRunTimeEngine
        {
            get
            {
                // The cast relies on the cached engine being a process engine. Command creates one
                // through ProcessRunTimeEngineFactory when the loaded task's type is ProcessFlow.
                return (IProcessRunTimeEngine)TaskRunTimeEngine;
            }
        }
    }
}
