using System.Collections.Generic;
using VALRELIO.Workflow.Orgs;

namespace VALRELIO.Workflow.Process
{
    /// <summary>
    /// A process definition: its first unit is where a flow starts.
    /// </summary>
    public class Process
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
        public string Entity { get; set; }
        public List<ProcessUnit> Units { get; set; } = new List<ProcessUnit>();
        public List<WorkflowSubscriber> Subscribers { get; set; } = new List<WorkflowSubscriber>();
    }

    /// <summary>
    /// A step of a process; a unit that nothing follows ends the flow.
    /// </summary>
    public class ProcessUnit
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public List<User> Actors { get; set; } = new List<User>();
        /// <summary>The codes of the units that follow this one.</summary>
        public List<string> Next { get; set; } = new List<string>();
        public string Trigger { get; set; }
    }

    /// <summary>
    /// Handler names a class with the IWorkflowEventHandler interface, by a name that
    /// Type.GetType finds (assembly-qualified outside this library).
    /// </summary>
    public class WorkflowSubscriber
    {
        public string EventName { get; set; }
        public string ProcessCode { get; set; }
        public int ProcessVersion { get; set; }
        public string Handler { get; set; }
    }
}
