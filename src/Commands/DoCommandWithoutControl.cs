/*
 * Base for commands whose engine call takes no TaskControl. DoGetTaskControl yields null, so
 * DoCommand's before-step still loads and clones the task but queries nothing, leaving TaskControl
 * null unless a caller set one.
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
    /// 操作类命令:不需要TaskControl的命令
    /// </summary>
    public abstract class DoCommandWithoutControl: DoCommand
    {
        /// <summary>
        /// 返回null
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        protected override TaskControl DoGetTaskControl(Task task)
        {
            // With null in the context, the finish, open, recover and timeout commands run without
            // a control. A control placed in the context beforehand is left as it is.
            return null;
        }

    }
}
