/*
 * Declares task storage for a workflow service: loading, saving and deleting tasks, and finding
 * the IDs of flows or tasks. Flow lookups go by process code and version or by entity, task
 * lookups add a unit code, and each can be narrowed by data and a params list of statuses.
 */
using System.Collections.Generic;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// Keeps and finds tasks.
    /// </summary>
    public interface ITaskRepositoryService : IBaseService
    {
        /// <summary>
        /// includeFlow defaults to true, so a plain call asks for the task together with its flow.
        /// </summary>
        Tasks.Task LoadTask(string taskID, bool includeFlow = true);

        void SaveTask(Tasks.Task task, bool includeFlow = true);

        void SaveTasks(List<Tasks.Task> tasks);

        /// <summary>
        /// include also defaults to true.
        /// </summary>
        void DeleteTask(string taskID, bool include = true);

        string[] GetActiveFlowID(string processCode, int version, string data);

        string[] GetAbortedFlowID(string processCode, int version, string data);

        string[] GetFlowID(string processCode, int version, string data, params string[] status);

        string[] GetActiveFlowID(string entity, string data);

        string[] GetAbortedFlowID(string entity, string data);

        string[] GetFlowID(string entity, string data, params string[] status);

        string[] GetActiveTaskID(string processCode, int version, string unitCode, string data);

        string[] GetTaskID(string processCode, int version, string unitCode, string data, params string[] status);

        string[] GetActiveTaskID(string unitCode, string entity, string data);

        string[] GetTaskID(string unitCode, string entity, string data, params string[] status);

        /// <summary>
        /// Takes a filter string alone, with no status list.
        /// </summary>
        string[] GetTaskID(string filter);
    }
}
