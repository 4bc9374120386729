/*
 * Declares the process-flow actions of a workflow service. Most actions come in pairs: a Query
 * method returns a TaskControl for the flow or task, and a matching method takes such a control
 * and returns the affected task. Ex forms take name and data, or remark and result, as named
 * arguments, while the others take them as a params string array. Overloads that take a Task take
 * the task itself in place of its ID.
 */
namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// Starts process flows and pauses, plays, aborts and refreshes them.
    /// </summary>
    public interface IProcessService : IBaseService
    {
        /// <summary>
        /// The control returned here is the kind StartEx, Start and StartAndAdvance take as their
        /// control argument.
        /// </summary>
        Tasks.TaskControl StartQueryEx(string processCode, int version, string name, string data);

        Tasks.TaskControl StartQuery(string processCode, int version, params string[] parameters);

        Tasks.TaskControl AbortQueryEx(string taskID, string remark, string result);

        Tasks.TaskControl AbortQuery(string taskID, params string[] parameters);

        Tasks.TaskControl AbortQuery(Tasks.Task task, params string[] parameters);

        Tasks.TaskControl PauseQueryEx(string taskID, string remark, string result);

        Tasks.TaskControl PauseQuery(string taskID, params string[] parameters);

        Tasks.TaskControl PauseQuery(Tasks.Task task, params string[] parameters);

        Tasks.TaskControl PlayQueryEx(string taskID, string remark, string result);

        Tasks.TaskControl PlayQuery(string taskID, params string[] parameters);

        Tasks.TaskControl PlayQuery(Tasks.Task task, params string[] parameters);

        Tasks.Task StartEx(string processCode, int version, string name, string data, Tasks.TaskControl control);

        Tasks.Task Start(string processCode, int version, Tasks.TaskControl control, params string[] parameters);

        Tasks.Task StartAndAdvance(string processCode, int version, Tasks.TaskControl control, string name, string data);

        /// <summary>
        /// Abort, pause and play each have a Real...Ex, an Ex and a params form, all taking the
        /// task ID and a control.
        /// </summary>
        Tasks.Task RealAbortEx(string taskID, string remark, string result, Tasks.TaskControl control);

        Tasks.Task AbortEx(string taskID, string remark, string result, Tasks.TaskControl control);

        Tasks.Task Abort(string taskID, Tasks.TaskControl control, params string[] parameters);

        Tasks.Task RealPauseEx(string taskID, string remark, string result, Tasks.TaskControl control);

        Tasks.Task PauseEx(string taskID, string remark, string result, Tasks.TaskControl control);

        Tasks.Task Pause(string taskID, Tasks.TaskControl control, params string[] parameters);

        Tasks.Task RealPlayEx(string taskID, string remark, string result, Tasks.TaskControl control);

        Tasks.Task PlayEx(string taskID, string remark, string result, Tasks.TaskControl control);

        Tasks.Task Play(string taskID, Tasks.TaskControl control, params string[] parameters);

        /// <summary>
        /// Refresh has no Query partner, yet still takes a control.
        /// </summary>
        Tasks.Task Refresh(string taskID, Tasks.TaskControl control, params string[] parameters);
    }
}
