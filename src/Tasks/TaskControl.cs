using System.Collections.Generic;
using VALRELIO.Workflow.Orgs;

namespace VALRELIO.Workflow.Tasks
{
    /// <summary>
    /// A unit and its actors; the items that follow it are NextItems.
    /// </summary>
    public class TaskControlItem
    {
        public string UnitCode { get; set; }
        public string UnitName { get; set; }
        public List<User> Actors { get; set; } = new List<User>();
        public string TipsMode { get; set; }
        public List<TaskControlItem> NextItems { get; set; } = new List<TaskControlItem>();
    }

    /// <summary>
    /// What a query offers; the caller may prune its NextItems or actors and hands it to the
    /// matching action.
    /// </summary>
    public class TaskControl : TaskControlItem
    {
        public TaskType Type { get; set; }
        public string Kind { get; set; }
        public string ProcessCode { get; set; }
        public string ProcessName { get; set; }
        public int ProcessVersion { get; set; }
    }
}
