using System.Collections.Generic;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.ProcessRepositoryEngines;
using VALRELIO.Workflow.Tasks;

namespace VALRELIO.Workflow.WorkflowEngines.Subscribers
{
    /// <summary>
    /// What a subscriber's handler class implements; the publisher creates it and calls it with the
    /// event name and the task.
    /// </summary>
    public interface IWorkflowEventHandler
    {
        void Handle(string eventName, Task task);
    }

    /// <summary>
    /// The registry of the subscribers that events are delivered to.
    /// </summary>
    public static class WorkflowEventSubscriber
    {
        private static readonly List<WorkflowSubscriber> _subscribers = new List<WorkflowSubscriber>();

        public static void Register(List<WorkflowSubscriber> subscribers)
        {
            lock (_subscribers)
                _subscribers.AddRange(subscribers);
        }

        /// <summary>
        /// Version 0: every version of the process.
        /// </summary>
        public static void UnRegister(string processCode, int processVersion)
        {
            lock (_subscribers)
                _subscribers.RemoveAll(s => s.ProcessCode == processCode && (processVersion == 0 || s.ProcessVersion == processVersion));
        }

        /// <summary>
        /// The registry anew from the subscribers of every deployed process, as after a restart.
        /// </summary>
        public static void RegisterAll()
        {
            lock (_subscribers)
            {
                _subscribers.Clear();
                Register(ProcessRepositoryEngineFactory.CreateInstance().GetSubscribers(null));
            }
        }

        internal static List<WorkflowSubscriber> GetSubscribers(string eventName, string processCode, int processVersion)
        {
            lock (_subscribers)
                return _subscribers.FindAll(s => s.EventName == eventName && s.ProcessCode == processCode && s.ProcessVersion == processVersion);
        }
    }
}
