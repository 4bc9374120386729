/*
 * Adds a TaskControl step for commands that change state. Before execution, unless a control is
 * already in the context, one is queried from a clone of the loaded task or from null. This runs
 * before Command's before-step, so parameters are not yet in the context during the query.
 */
using VALRELIO.Runtime.Biz;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 操作类命令：做类命令
    /// </summary>
    public abstract class DoCommand : Command
    {
        protected abstract Tasks.TaskControl DoGetTaskControl(Tasks.Task task);

        private Tasks.TaskControl DoQueryTaskControl()
        {
            DoLoadTaskIfMissing();
            if (Task == null)
                return DoGetTaskControl(null);
            else
            {
                return DoGetTaskControl(Task.CloneFlow(Task.ID));
            }
        }

        protected override void DoBeforeExecute()
        {
            if (TaskControl == null)
                TaskControl = DoQueryTaskControl();
            base.DoBeforeExecute();
        }

    }
}
