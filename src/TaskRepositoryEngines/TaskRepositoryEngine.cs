/*
 * Stores tasks as rows of WF_TASK in SQLite through DataBaseProvider, mapping each Task property
 * except Parent and Children to a column of the same name by reflection. Saving upserts the rows
 * in one transaction. Loading builds a Task or UserTask from each row and, for a whole flow,
 * relinks Parent and Children from ParentID. The ID lookups build a WHERE clause with numbered @p
 * parameters and append a Status IN list when statuses are given. Enums are stored as their names
 * and DateTimes as round-trip strings, and read back the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.ProcessDataBaseProvider;

namespace VALRELIO.Workflow.TaskRepositoryEngines
{
    public interface ITaskRepositoryEngine
    {
        Task LoadTask(string taskID, bool includeFlow);

        void SaveTask(Task task, bool includeFlow);

        void SaveTasks(List<Task> tasks);

        void DeleteTask(string taskID, bool include);

        string[] GetFlowID(string processCode, int version, string data, string[] status);

        string[] GetFlowID(string entity, string data, string[] status);

        string[] GetTaskID(string processCode, int version, string unitCode, string data, string[] status);

        string[] GetTaskID(string unitCode, string entity, string data, string[] status);

        string[] GetTaskID(string filter);
    }

    public static class TaskRepositoryEngineFactory
    {
        public static ITaskRepositoryEngine CreateInstance()
        {
            return new TaskRepositoryEngine();
        }
    }

    /// <summary>
    /// Tasks in the table WF_TASK, one column for each stored property, named like it. Version 0
    /// means any version, no status any status.
    /// </summary>
    public class TaskRepositoryEngine : ITaskRepositoryEngine
    {
        private static readonly PropertyInfo[] _columns = typeof(Task).GetProperties()
            .Where(p => p.Name != "Parent" && p.Name != "Children").OrderBy(p => p.Name != "ID").ToArray();

        private static readonly string _saveSql = "INSERT INTO WF_TASK (" + string.Join(", ", _columns.Select(p => "\"" + p.Name + "\""))
            + ") VALUES (" + string.Join(", ", _columns.Select((p, i) => "@p" + i)) + ") ON CONFLICT (\"ID\") DO UPDATE SET "
            + string.Join(", ", _columns.Skip(1).Select(p => "\"" + p.Name + "\" = excluded.\"" + p.Name + "\""));

        /// <summary>
        /// Matches the Type column against the enum name, because DoToDb stores enums as text.
        /// </summary>
        private const string FlowRoots = "\"ParentID\" IS NULL AND \"Type\" = 'ProcessFlow'";

        /// <summary>
        /// With the flow: the whole flow is loaded and linked, and the task with that ID returned;
        /// a task saved without a flow comes alone. Null for an unknown ID.
        /// </summary>
        public Task LoadTask(string taskID, bool includeFlow)
        {
            List<Task> tasks = DoLoad("SELECT * FROM WF_TASK WHERE \"ID\" = @p0", taskID);
            // An unknown ID, a call without the flow, or a task with no FlowID returns the single
            // row or null.
            if (tasks.Count == 0 || !includeFlow || tasks[0].FlowID == null)
                return tasks.FirstOrDefault();
            Dictionary<string, Task> flow = DoLoad("SELECT * FROM WF_TASK WHERE \"FlowID\" = @p0 ORDER BY rowid", tasks[0].FlowID).ToDictionary(t => t.ID);
            foreach (Task task in flow.Values)
            {
                Task parent;
                // A ParentID that points outside the loaded rows leaves Parent null, so that task
                // acts as a root for GetRoot.
                if (task.ParentID != null && flow.TryGetValue(task.ParentID, out parent))
                {
                    task.Parent = parent;
                    parent.Children.Add(task);
                }
            }
            // The requested task is in this dictionary, since its own row carries this FlowID.
            return flow[taskID];
        }

        /// <summary>
        /// With the flow: every task of it, their links taken from Parent and Children.
        /// </summary>
        public void SaveTask(Task task, bool includeFlow)
        {
            List<Task> tasks = new List<Task>();
            if (!includeFlow)
                tasks.Add(task);
            else
            {
                // A flow is saved from its root, which becomes its own FlowID. DoCollect then
                // pushes FlowID and ParentID down to every descendant, so the in-memory links
                // replace whatever IDs the tasks held.
                task = task.GetRoot();
                task.FlowID = task.ID;
                DoCollect(task, tasks);
            }
            SaveTasks(tasks);
        }

        public void SaveTasks(List<Task> tasks)
        {
            using (SqliteConnection connection = DataBaseProvider.Open())
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                foreach (Task task in tasks)
                    DataBaseProvider.CreateCommand(connection, _saveSql, _columns.Select(p => DoToDb(p.GetValue(task))).ToArray()).ExecuteNonQuery();
                // If any row fails, Commit is not reached and disposing the transaction rolls back
                // the whole batch.
                transaction.Commit();
            }
        }

        /// <summary>
        /// include: the task's children too, and theirs.
        /// </summary>
        public void DeleteTask(string taskID, bool include)
        {
            // The recursive CTE starts from the ID and adds every row whose ParentID is already in
            // the set. UNION drops duplicates, so the recursion still ends on a ParentID cycle.
            if (include)
                DataBaseProvider.Execute("WITH RECURSIVE sub(ID) AS (SELECT @p0 UNION SELECT t.\"ID\" FROM WF_TASK t JOIN sub ON t.\"ParentID\" = sub.ID) "
                    + "DELETE FROM WF_TASK WHERE \"ID\" IN (SELECT ID FROM sub)", taskID);
            else
                DataBaseProvider.Execute("DELETE FROM WF_TASK WHERE \"ID\" = @p0", taskID);
        }

        public string[] GetFlowID(string processCode, int version, string data, string[] status)
        {
            // @p1 = 0 matches every version: version 0 finds roots of all versions, version 2 only
            // those of version 2.
            return DoGetID(FlowRoots + " AND \"ProcessCode\" = @p0 AND (@p1 = 0 OR \"ProcessVersion\" = @p1) AND \"Data\" = @p2", status, processCode, version, data);
        }

        public string[] GetFlowID(string entity, string data, string[] status)
        {
            return DoGetID(FlowRoots + " AND \"Entity\" = @p0 AND \"Data\" = @p1", status, entity, data);
        }

        public string[] GetTaskID(string processCode, int version, string unitCode, string data, string[] status)
        {
            return DoGetID("\"ProcessCode\" = @p0 AND (@p1 = 0 OR \"ProcessVersion\" = @p1) AND \"UnitCode\" = @p2 AND \"Data\" = @p3", status, processCode, version, unitCode, data);
        }

        public string[] GetTaskID(string unitCode, string entity, string data, string[] status)
        {
            return DoGetID("\"UnitCode\" = @p0 AND \"Entity\" = @p1 AND \"Data\" = @p2", status, unitCode, entity, data);
        }

        /// <summary>
        /// The filter is SQL over WF_TASK and goes in as given.
        /// </summary>
        public string[] GetTaskID(string filter)
        {
            // Passes no status list, so no Status condition is added.
            return DoGetID(filter, null);
        }

        private static string[] DoGetID(string where, string[] status, params object[] parameters)
        {
            // Status parameters are numbered after the existing ones. Example: with three
            // parameters and statuses Running and Paused, the clause gains "Status" IN (@p3, @p4).
            if (status != null && status.Length > 0)
            {
                where += " AND \"Status\" IN (" + string.Join(", ", status.Select((s, i) => "@p" + (parameters.Length + i))) + ")";
                parameters = parameters.Concat(status).ToArray();
            }
            // ORDER BY rowid returns IDs in the order the rows were first inserted, since an
            // upsert keeps the rowid.
            return DataBaseProvider.Query("SELECT \"ID\" FROM WF_TASK WHERE " + where + " ORDER BY rowid", parameters)
                .Select(row => (string)row["ID"]).ToArray();
        }

        private static void DoCollect(Task task, List<Task> tasks)
        {
            tasks.Add(task);
            foreach (Task child in task.Children)
            {
                // Sets Parent, ParentID and FlowID before recursing, so every descendant inherits
                // the root's FlowID, collected in pre-order.
                child.Parent = task;
                child.ParentID = task.ID;
                child.FlowID = task.FlowID;
                DoCollect(child, tasks);
            }
        }

        private static List<Task> DoLoad(string sql, params object[] parameters)
        {
            List<Task> tasks = new List<Task>();
            foreach (Dictionary<string, object> row in DataBaseProvider.Query(sql, parameters))
            {
                // The stored UserTask flag picks the class, because the get-only property cannot
                // be set back.
                Task task = Convert.ToBoolean(row["UserTask"]) ? new UserTask() : new Task();
                foreach (PropertyInfo column in _columns)
                    if (column.CanWrite)
                        column.SetValue(task, DoFromDb(row[column.Name], column.PropertyType));
                tasks.Add(task);
            }
            return tasks;
        }

        private static object DoToDb(object value)
        {
            // Enum names, not numbers, are stored; this is what FlowRoots and the status lists
            // compare against.
            if (value is Enum)
                return value.ToString();
            // The round-trip format "o" keeps the DateTime's Kind and full precision, which
            // DoFromDb restores with RoundtripKind.
            if (value is DateTime)
                return ((DateTime)value).ToString("o");
            return value;
        }

        private static object DoFromDb(object value, Type type)
        {
            if (value is DBNull)
                return null;
            // Nullable properties such as FinishTime are converted as their underlying type.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
                return Enum.Parse(type, (string)value);
            if (type == typeof(DateTime))
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            // Any other stored value is converted to the property's type, such as a whole number
            // to int or bool.
            return Convert.ChangeType(value, type);
        }
    }
}
