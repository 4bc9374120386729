/*
 * Advances the current task to its next step. Before execution, DoCommand asks the task service's
 * AdvanceQuery for a TaskControl built from a clone of the task. DoExecute applies that control
 * through the task runtime engine, and Command then runs any "nextAction" and saves the task.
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
using VALRELIO.Workflow.Orgs;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 前进命令
    /// </summary>
    public class AdvanceCommand : DoCommand
    {
        protected override string DoGetName()
        {
            return "advance";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // There is no Real shortcut here, so the control comes from the task service with the
            // raw Parameters passed on.
            return WorkFlowService.GetTaskService().AdvanceQuery(task, Parameters);
        }

        protected override void DoExecute()
        {
            // TaskControl is either the one from the before-step or one a caller put into the
            // context beforehand, since DoCommand queries only when it is null.
            TaskRunTimeEngine.Advance(Task, TaskControl);
        }
    }
}
