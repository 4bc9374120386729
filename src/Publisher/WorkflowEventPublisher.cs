using System;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.Subscribers;

namespace VALRELIO.Workflow.WorkflowEngines.Publisher
{
    public static class WorkflowEventPublisher
    {
        /// <summary>
        /// Delivers the event to the registered subscribers of that event and of the task's process.
        /// </summary>
        public static void Publish(string eventName, Task task)
        {
            foreach (WorkflowSubscriber subscriber in WorkflowEventSubscriber.GetSubscribers(eventName, task.ProcessCode, task.ProcessVersion))
                ((IWorkflowEventHandler)Activator.CreateInstance(Type.GetType(subscriber.Handler, true))).Handle(eventName, task);
        }
    }
}
