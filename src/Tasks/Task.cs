using System;
using System.Collections.Generic;
using System.Text.Json;

namespace VALRELIO.Workflow.Tasks
{
    public enum TaskType
    {
        /// <summary>A task of its own, outside any process flow.</summary>
        Standalone,
        /// <summary>Every task of a process flow, the root and its units alike.</summary>
        ProcessFlow
    }

    public enum TaskStatus
    {
        Running,
        Completed,
        Aborted,
        Paused
    }

    public class BaseTask
    {
        public string ID { get; set; }
    }

    /// <summary>
    /// 任务: a standalone task, the root of a process flow, or (as UserTask) one of its unit tasks.
    /// </summary>
    public class Task : BaseTask
    {
        public TaskType Type { get; set; }
        public string Kind { get; set; }
        public TaskStatus Status { get; set; }

        /// <summary>The root of the flow; a standalone task or a root is its own.</summary>
        public string FlowID { get; set; }
        public string ParentID { get; set; }
        /// <summary>The task whose move created this one.</summary>
        public string PreviousID { get; set; }
        public Task Parent { get; set; }
        public List<Task> Children { get; set; } = new List<Task>();

        public string ProcessCode { get; set; }
        public string ProcessName { get; set; }
        public int ProcessVersion { get; set; }
        public string UnitCode { get; set; }
        public string UnitName { get; set; }
        /// <summary>A JSON array of TriggerJsonObjects.</summary>
        public string Trigger { get; set; }

        public string Entity { get; set; }
        public string Data { get; set; }
        public string Topics { get; set; }
        public string Remark { get; set; }
        public string Result { get; set; }

        public string CreatorFullID { get; set; }
        public string CreatorFullName { get; set; }
        public string ExecutorFullID { get; set; }
        public string ExecutorFullName { get; set; }

        public bool Opened { get; set; }
        public bool TimedOut { get; set; }
        public int HurryCount { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime? FinishTime { get; set; }

        /// <summary>
        /// Whether this is a unit task that a person handles.
        /// </summary>
        public bool UserTask
        {
            get { return this is Tasks.UserTask; }
        }

        /// <summary>
        /// Null when the task has no trigger.
        /// </summary>
        public TriggerJsonObject[] GetTrigger()
        {
            if (string.IsNullOrEmpty(Trigger))
                return null;
            return JsonSerializer.Deserialize<TriggerJsonObject[]>(Trigger, new JsonSerializerOptions { IncludeFields = true });
        }

        /// <summary>
        /// Deep-copies the whole flow this task belongs to and returns the copy of the task with
        /// that id.
        /// </summary>
        public Task CloneFlow(string id)
        {
            Dictionary<string, Task> copies = new Dictionary<string, Task>();
            GetRoot().DoClone(null, copies);
            return copies[id];
        }

        /// <summary>
        /// The root of the flow this task belongs to, as far as its Parent links reach.
        /// </summary>
        internal Task GetRoot()
        {
            Task root = this;
            while (root.Parent != null)
                root = root.Parent;
            return root;
        }

        private Task DoClone(Task parent, Dictionary<string, Task> copies)
        {
            Task copy = (Task)MemberwiseClone();
            copy.Parent = parent;
            copy.Children = new List<Task>();
            copies[ID] = copy;
            foreach (Task child in Children)
                copy.Children.Add(child.DoClone(copy, copies));
            return copy;
        }
    }

    /// <summary>
    /// A unit task of a process flow, handled by a person.
    /// </summary>
    public class UserTask : Task
    {
    }

    /// <summary>
    /// One entry of a task's trigger: the action id, the result that picks it (rt) and its text.
    /// </summary>
    public class TriggerJsonObject
    {
        public string id;
        public string rt;
        public string text;
    }
}
