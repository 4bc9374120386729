/*
 * Forwards task persistence and ID lookups to a task repository engine made by
 * TaskRepositoryEngineFactory. The constructor stores that engine in the managed workflow context.
 * The lookup methods turn named states into status lists: "active" means "Running", while
 * "aborted" covers both "Aborted" and "Paused". Lookups come in two forms, keyed either by process
 * code and version or by an entity name, each filtered by a data string.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.TaskRepositoryEngines;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.Common.Context;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    public class TaskRepositoryService : ServiceImpl, ITaskRepositoryService
    {
        private ITaskRepositoryEngine _engine;

        public TaskRepositoryService()
            : base()
        {
            _engine = TaskRepositoryEngineFactory.CreateInstance();
            // Stores the engine under the key "taskRepositoryEngine" so that other code using the
            // managed context can reach this instance.
            WorkflowContextManager.ManagedContext.Set("taskRepositoryEngine", _engine);
        }

        /// <summary>
        /// By default the flow is loaded and saved along with the task; pass false to handle the
        /// task alone.
        /// </summary>
        public Task LoadTask(string taskID, bool includeFlow = true)
        {
            return _engine.LoadTask(taskID, includeFlow);
        }
        public void SaveTask(Task task, bool includeFlow = true)
        {
            _engine.SaveTask(task, includeFlow);
        }

        public void SaveTasks(List<Task> tasks)
        {
            _engine.SaveTasks(tasks);
        }

        /// <summary>
        /// The include flag is passed to the engine unchanged, with a default of true.
        /// </summary>
        public void DeleteTask(string taskID, bool include = true)
        {
            _engine.DeleteTask(taskID, include);
        }

        public string[] GetActiveFlowID(string processCode, int version, string data)
        {
            return GetFlowID(processCode, version, data, "Running");
        }

        /// <summary>
        /// Paused flows are counted as aborted here, so a paused flow appears in this list and not
        /// in the active one.
        /// </summary>
        public string[] GetAbortedFlowID(string processCode, int version, string data)
        {
            return GetFlowID(processCode, version, data, "Aborted", "Paused");
        }

        /// <summary>
        /// The status list is passed to the engine as given; an empty params array passes an empty
        /// list.
        /// </summary>
        public string[] GetFlowID(string processCode, int version, string data, params string[] status)
        {
            return _engine.GetFlowID(processCode, version, data, status);
        }

        /// <summary>
        /// This overload selects flows by entity and data instead of by process code and version,
        /// with the same status mapping.
        /// </summary>
        public string[] GetActiveFlowID(string entity, string data)
        {
            return GetFlowID(entity, data, "Running");
        }

        public string[] GetAbortedFlowID(string entity, string data)
        {
            return GetFlowID(entity, data, "Aborted", "Paused");
        }

        public string[] GetFlowID(string entity, string data, params string[] status)
        {
            return _engine.GetFlowID(entity, data, status);
        }

        /// <summary>
        /// Active task lookup means the status is "Running"; there is no aborted counterpart for
        /// tasks.
        /// </summary>
        public string[] GetActiveTaskID(string processCode, int version, string unitCode, string data)
        {
            return GetTaskID(processCode, version, unitCode, data, "Running");
        }

        public string[] GetTaskID(string processCode, int version, string unitCode, string data, params string[] status)
        {
            return _engine.GetTaskID(processCode, version, unitCode, data, status);
        }

        public string[] GetActiveTaskID(string unitCode, string entity, string data)
        {
            return GetTaskID(unitCode, entity, data, "Running");
        }

        public string[] GetTaskID(string unitCode, string entity, string data, params string[] status)
        {
            return _engine.GetTaskID(unitCode, entity, data, status);
        }

        /// <summary>
        /// The filter string is passed to the engine unchanged.
        /// </summary>
        public string[] GetTaskID(string filter)
        {
            return _engine.GetTaskID(filter);
        }
    }
}
