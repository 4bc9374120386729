/*
 * Runs a task step whose action is picked at run time rather than fixed in advance. DoExecute
 * hands the command's Task and TaskControl to DoByTask. DoByTask chooses a trigger word from the
 * context's "realTrigger", or from the context's "result" matched against the task's triggers.
 * DoByTrigger then maps that word onto one runtime-engine call. The control comes from
 * DoGetTaskControl, which asks the task service's SmartAdvanceQuery with the same Parameters, so
 * the query and the execution follow the same selection rules.
 */
using VALRELIO.Workflow.Tasks;
namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    public class SmartAdvanceCommand : DoCommand
    {

        protected override string DoGetName()
        {
            return "smartAd";
        }

        private void DoByTrigger(Task task, string trigger, TaskControl control)
        {
            // A null or empty trigger takes the plain advance path, the same as the default case.
            if (string.IsNullOrEmpty(trigger))
            {
                TaskRunTimeEngine.Advance(task, control);
                return;
            }

            // Matching ignores case, so "Back" and "BACK" both reach the back case.
            switch (trigger.ToLower())
            {
                case "advance":
                    TaskRunTimeEngine.Advance(task, control);
                    break;

                case "back":
                    TaskRunTimeEngine.Back(task, control);
                    break;

                case "trans":
                    TaskRunTimeEngine.Trans(task, control);
                    break;

                case "abort":
                    TaskRunTimeEngine.Abort(task, control);
                    break;

                // Open is the only engine call here that gets no control.
                case "open":
                    TaskRunTimeEngine.Open(task);
                    break;

                case "finish":
                    TaskRunTimeEngine.Finish(task, control);
                    break;

                // Process-level cases act only when the engine implements IProcessRunTimeEngine;
                // otherwise they do nothing, unlike unknown words, which advance. "play" passes
                // the command's own control, while the real and re variants pass a fresh default
                // control.
                case "play":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PlayProcess(control);//强制播放
                    break;
                case "realplay":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PlayProcess(DoCreateDefaultTaskControl());//强制播放
                    break;
                case "replay":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PlayProcess(DoCreateDefaultTaskControl());//强制播放
                    break;
                case "realabort":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).AbortProcess(DoCreateDefaultTaskControl());//强制终止
                    break;
                case "reabort":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).AbortProcess(DoCreateDefaultTaskControl());//强制终止
                    break;
                case "pause":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PauseProcess(control);//强制暂停
                    break;
                case "realpause":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PauseProcess(DoCreateDefaultTaskControl());//强制暂停
                    break;
                case "repause":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PauseProcess(DoCreateDefaultTaskControl());//强制暂停
                    break;
                // Any unrecognised word advances; for example, a result "approve" with no matching
                // trigger entry ends up here.
                default:
                    TaskRunTimeEngine.Advance(task, control);
                    break;
            }
        }

        /// <summary>
        /// Resolves a result into a trigger id by scanning the triggers in order, and the first
        /// entry whose rt or text equals the result wins. With result "ok" and entries {rt "ok", id
        /// "back"}, the task goes back. If nothing matches, the result itself is used as the
        /// trigger word, so "abort" still aborts and "xyz" advances.
        /// </summary>
        private void DoByResult(Task task, string result, TriggerJsonObject[] triggers, TaskControl control)
        {
            if (triggers == null)
                TaskRunTimeEngine.Advance(task, control);
            else if (string.IsNullOrEmpty(result))
                TaskRunTimeEngine.Advance(task, control);
            else
            {
                foreach (TriggerJsonObject trigger in triggers)
                {
                    // An entry without rt is matched by its text alone.
                    if (!string.IsNullOrEmpty(trigger.rt) && trigger.rt.Equals(result))
                    {
                        DoByTrigger(task, trigger.id, control);
                        return;
                    }
                    else
                    {
                        // This branch is also reached when rt is set but differs, so an entry can
                        // still match on text after its rt failed; entries with neither field are
                        // skipped.
                        if (string.IsNullOrEmpty(trigger.text))
                            continue;
                        if (trigger.text.Equals(result))
                        {
                            DoByTrigger(task, trigger.id, control);
                            return;
                        }
                    }
                }
                // No entry matched, so the raw result is used as the trigger word.
                DoByTrigger(task, result, control);
            }
        }

        /// <summary>
        /// Precedence is as follows. A non-empty "realTrigger" in the context wins even when the
        /// task defines no triggers. Next, a task without Trigger advances. Next, a "result" key in
        /// the context is resolved against task.GetTrigger(). Anything else advances.
        /// </summary>
        private void DoByTask(Task task, TaskControl control)
        {
            if(!string.IsNullOrEmpty(Context.GetString("realTrigger","",false)))
                DoByTrigger(task, Context.GetString("realTrigger", "", false), control);
            else if (string.IsNullOrEmpty(task.Trigger))
                TaskRunTimeEngine.Advance(task, control);
            else if (Context.Data.ContainsKey("result"))
                DoByResult(task, Context.GetString("result", "", false), task.GetTrigger(), control);
            else
                TaskRunTimeEngine.Advance(task, control);
        }


        /// <summary>
        /// A null answer from SmartAdvanceQuery is replaced by a default control, so DoExecute
        /// never receives null from this method.
        /// </summary>
        protected override TaskControl DoGetTaskControl(Task task)
        {
            TaskControl control = WorkFlowService.GetTaskService().SmartAdvanceQuery(task, Parameters);
            if (control == null)
                return DoCreateDefaultTaskControl();
            else
                return control;
        }

        protected override void DoExecute()
        {
            DoByTask(Task, TaskControl);
        }

    }
}
