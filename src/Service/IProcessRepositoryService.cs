/*
 * Declares the process-definition repository of a workflow service: reading a process or its
 * deployed form by code and version, releasing, deploying and withdrawing it, listing subscribers
 * by event, and clearing the pool.
 */
using System.Collections.Generic;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// Releases, reads, deploys and withdraws process definitions.
    /// </summary>
    public interface IProcessRepositoryService : IBaseService
    {
        Process.Process GetProcess(string code, int version = 0);

        Process.Process GetDeployProcess(string code, int version = 0);

        void ReleaseProcess(Process.Process process);

        List<Process.WorkflowSubscriber> GetSubscribers(string eventName);

        void DeployProcess(string code, int version = 0);

        void UnDeployProcess(string code, int version = 0);

        void ClearPool();
    }
}
