/*
 * Each Query method describes the choices for an action as a TaskControl, and the matching method
 * carries the action out with a control. Process is set before a flow starts; ProcessRunTimeEngine
 * refuses StartProcess while it is null.
 */
using VALRELIO.Workflow.ProcessInstances;
using VALRELIO.Workflow.TaskEngines;
using VALRELIO.Workflow.Tasks;

namespace VALRELIO.Workflow.ProcessRunTimeEngines
{
    /// <summary>
    /// Runs the actions on every task of a flow of Process; the flow is ProcessInstance.
    /// </summary>
    public interface IProcessRunTimeEngine : ITaskRunTimeEngine
    {
        Process.Process Process { get; set; }

        ProcessInstance ProcessInstance { get; }

        TaskControl StartProcessQuery();

        void StartProcess(TaskControl control);

        TaskControl AbortProcessQuery();

        void AbortProcess(TaskControl control);

        TaskControl PauseProcessQuery();

        void PauseProcess(TaskControl control);

        TaskControl PlayProcessQuery();

        void PlayProcess(TaskControl control);
    }

    public static class ProcessRunTimeEngineFactory
    {
        /// <summary>
        /// A new engine each call, with its own ProcessInstance.
        /// </summary>
        public static IProcessRunTimeEngine CreateInstance()
        {
            return new ProcessRunTimeEngine();
        }
    }
}
