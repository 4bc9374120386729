/*
 * Forwards process-definition lookups and deployment to a repository engine created by
 * ProcessRepositoryEngineFactory. The constructor also stores that engine in the managed workflow
 * context. Deploying and undeploying keep the workflow event subscriber registrations in step with
 * the engine.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.ProcessRepositoryEngines;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Common.Context;
using VALRELIO.Workflow.WorkflowEngines.Subscribers;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    public class ProcessRepositoryService : ServiceImpl, IProcessRepositoryService
    {
        private IProcessRepositoryEngine _engine;

        public ProcessRepositoryService()
            : base()
        {
            _engine = ProcessRepositoryEngineFactory.CreateInstance();
            // Stores the engine under the key "ProcessRepositoryEngine" so that code reading the
            // managed context can reach the same instance.
            WorkflowContextManager.ManagedContext.Set("ProcessRepositoryEngine", _engine);
        }

        public Process.Process GetProcess(string code, int version = 0)
        {
            return _engine.GetProcess(code, version);
        }

        public Process.Process GetDeployProcess(string code, int version = 0)
        {
            return _engine.GetDeployedProcess(code, version);
        }

        public void ReleaseProcess(Process.Process process)
        {
            _engine.ReleaseProcess(process);
        }

        public List<Process.WorkflowSubscriber> GetSubscribers(string eventName)
        {
            return _engine.GetSubscribers(eventName);
        }

        public void DeployProcess(string code, int version = 0)
        {
            // Undeploys with version 0 before deploying, whatever version is requested. This
            // unregisters the old subscribers before the new ones are registered.
            this.UnDeployProcess(code, 0);

            // The engine returns the subscribers declared by the deployed process, and they are
            // registered with the event subscriber.
            List<WorkflowSubscriber> subscribers = _engine.DeployProcess(code, version);
            Subscribers.WorkflowEventSubscriber.Register(subscribers);
        }

        public void UnDeployProcess(string code, int version = 0)
        {
            // The engine is undeployed first, then the subscribers for the same code and version
            // are removed.
            _engine.UnDeployProcess(code, version);
            Subscribers.WorkflowEventSubscriber.UnRegister(code, version);
        }

        public void ClearPool()
        {
            _engine.ClearPool();
        }
    }
}
