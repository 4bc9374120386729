/*
 * Answers, without acting, which TaskControl the smart-advance selection would use. It applies the
 * same precedence as SmartAdvanceCommand: "realTrigger" first, then the task's Trigger and the
 * context "result", matched by rt and then by text. Each trigger word maps to a query method on
 * the runtime engine instead of an action. Words with no query counterpart, such as open, finish
 * and the real/re process variants, yield a default control. This matches the command side, which
 * runs the real/re variants with a default control.
 */
using VALRELIO.Workflow.Tasks;
using System;
using System.Text;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    public class SmartAdvanceQueryCommand : QueryCommand
    {
        protected override string DoGetName()
        {
            return "smartAdQ";
        }
        private TaskControl DoByTrigger(Task task,string trigger)
        {
            // Empty triggers and unknown words both fall back to AdvanceQuery.
            if (string.IsNullOrEmpty(trigger))
                return TaskRunTimeEngine.AdvanceQuery(task);

            switch(trigger.ToLower())
            {
                case "advance":
                    return TaskRunTimeEngine.AdvanceQuery(task);
                case "back":
                    return TaskRunTimeEngine.BackQuery(task);
                case "trans":
                    return TaskRunTimeEngine.TransQuery(task);
                case "abort":
                    return TaskRunTimeEngine.AbortQuery(task);
                case "open":
                    return DoCreateDefaultTaskControl();
                case "finish":
                    return DoCreateDefaultTaskControl();
                // When the engine is not an IProcessRunTimeEngine, play and pause break out of the
                // switch and reach the default control at the end.
                case "play":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        return ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PlayProcessQuery();//强制播放
                    else
                        break;
                // These variants return a default control without consulting the engine.
                case "realplay":
                    return DoCreateDefaultTaskControl();
                case "replay":
                    return DoCreateDefaultTaskControl();
                case "realabort":
                    return DoCreateDefaultTaskControl();
                case "reabort":
                    return DoCreateDefaultTaskControl();
                case "pause":
                    if (TaskRunTimeEngine is ProcessRunTimeEngines.IProcessRunTimeEngine)
                        return ((ProcessRunTimeEngines.IProcessRunTimeEngine)TaskRunTimeEngine).PauseProcessQuery();//强制暂停
                    else
                        break;
                case "repause":
                    return DoCreateDefaultTaskControl();
                case "realpause":
                    return DoCreateDefaultTaskControl();
                default:
                    return TaskRunTimeEngine.AdvanceQuery(task);
            }
            // Reached only through the break in the play or pause case.
            return DoCreateDefaultTaskControl();
        }

        /// <summary>
        /// Uses the same matching order as the command. The first entry whose rt equals the result
        /// wins; otherwise its text is compared, and entries without text are skipped.
        /// </summary>
        private TaskControl DoByResult(Task task, string result, TriggerJsonObject[] triggers)
        {
            if (triggers == null)
                return TaskRunTimeEngine.AdvanceQuery(task);
            else if (string.IsNullOrEmpty(result))
                return TaskRunTimeEngine.AdvanceQuery(task);
            else
            {
                foreach (TriggerJsonObject trigger in triggers)
                {
                    if (!string.IsNullOrEmpty(trigger.rt) && trigger.rt.Equals(result))
                        return DoByTrigger(task, trigger.id);
                    else
                    {
                        if (string.IsNullOrEmpty(trigger.text))
                            continue;
                        if (trigger.text.Equals(result))
                            return DoByTrigger(task, trigger.id);
                    }
                }
                // No entry matched, so the result itself is treated as the trigger word.
                return DoByTrigger(task,result);
            }
        }
        private TaskControl DoByTask(Task task)
        {
            if (!string.IsNullOrEmpty(Context.GetString("realTrigger", "", false)))
                return DoByTrigger(task, Context.GetString("realTrigger", "", false));
            else if (string.IsNullOrEmpty(task.Trigger))
                return TaskRunTimeEngine.AdvanceQuery(task);
            else if (Context.Data.ContainsKey("result"))
                return DoByResult(task, Context.GetString("result", "", false), task.GetTrigger());
            else
                return TaskRunTimeEngine.AdvanceQuery(task);
        }

        /// <summary>
        /// The returned control is what SmartAdvanceCommand.DoGetTaskControl receives through the
        /// task service.
        /// </summary>
        protected override TaskControl DoInternalExecute()
        {
            return DoByTask(Task);
        }
    }
}
