/*
 * Declares the task actions an engine performs for Executor, and a factory for the engine. Most
 * actions pair a Query method that builds a TaskControl from the task with an action that takes
 * that control. Open, Timeout, Recover, Refresh and Execute act on the task directly.
 */
using VALRELIO.Workflow.Orgs;
using VALRELIO.Workflow.Tasks;

namespace VALRELIO.Workflow.TaskEngines
{
    /// <summary>
    /// Runs the task actions for Executor; an action's remark and result come from the current
    /// workflow context.
    /// </summary>
    public interface ITaskRunTimeEngine
    {
        User Executor { get; }

        Task Start(TaskControl control);

        TaskControl AdvanceQuery(Task task);

        void Advance(Task task, TaskControl control);

        void Finish(Task task, TaskControl control);

        /// <summary>
        /// Execute closes the task with the status given; in TaskRunTimeEngine, Finish is Execute
        /// with Completed.
        /// </summary>
        void Execute(Task task, TaskStatus status);

        TaskControl AbortQuery(Task task);

        void Abort(Task task, TaskControl control);

        TaskControl BackQuery(Task task);

        void Back(Task task, TaskControl control);

        TaskControl TransQuery(Task task);

        void Trans(Task task, TaskControl control);

        void Open(Task task);

        void Timeout(Task task);

        TaskControl HurryQuery(Task task);

        void Hurry(Task task, TaskControl control);

        TaskControl ChangeQuery(Task task);

        void Change(Task task, TaskControl control);

        void Recover(Task task);

        void Refresh(Task task);

        TaskControl SignalQuery(Task task, string signal);

        void Signal(Task task, string signal, TaskControl control);
    }

    public static class TaskRunTimeEngineFactory
    {
        /// <summary>
        /// Each call returns a new TaskRunTimeEngine, whose Executor is a fresh, empty User.
        /// </summary>
        public static ITaskRunTimeEngine CreateInstance()
        {
            return new TaskRunTimeEngine();
        }
    }
}
