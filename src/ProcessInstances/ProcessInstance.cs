using VALRELIO.Workflow.Tasks;

namespace VALRELIO.Workflow.ProcessInstances
{
    /// <summary>
    /// A process flow; Task is its root.
    /// </summary>
    public class ProcessInstance
    {
        public Task Task { get; set; }

        public void LoadFromTask(Task task)
        {
            Task = task.GetRoot();
        }
    }
}
