/*
 * Base for the query commands, which compute a TaskControl without saving data. DoExecute stores
 * under "taskControl" whatever the subclass's DoInternalExecute returns. The constructor turns off
 * Command's follow-up action and save, and the after-step gives each item of the control tree that
 * lacks a tips mode the configured message mode.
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
    /// 查询命令
    /// </summary>
    public abstract class QueryCommand : Command
    {
       
        protected abstract TaskControl DoInternalExecute();

        /// <summary>
        /// 查询命令是不需要保存数据的
        /// </summary>
        public QueryCommand()
        {
            _save = false;
        }

        protected override void DoExecute()
        {
            // This replaces any control already in the context. A null result leaves TaskControl
            // null, and the tips step then does nothing.
            TaskControl = DoInternalExecute();
        }

        private void DoFillTipsMode(TaskControlItem item,string mode)
        {
            // Only empty modes are filled, but children are visited either way. With mode "m", a
            // root with "x" and a child with none ends as root "x" and child "m".
            if (string.IsNullOrEmpty(item.TipsMode))
                item.TipsMode = mode;
            for (int i = 0; i < item.NextItems.Count; i++)
                DoFillTipsMode(item.NextItems[i],mode);
        }

        private void DoDefaultTipsMode()
        {
            if (TaskControl == null)
                return;
            // An empty configured mode leaves the control untouched.
            if (string.IsNullOrEmpty(WorkflowConfig.Instance().Message.Mode))
                return;
            DoFillTipsMode(TaskControl, WorkflowConfig.Instance().Message.Mode);
        }

        protected override void DoAfterExecute()
        {
            // The base after-step runs first (a query runs no "nextAction" and saves nothing), and
            // the default tips mode is applied afterwards.
            base.DoAfterExecute();
            DoDefaultTipsMode();
        }
    }
}
