/*
 * Tests the process repository. Releasing numbers versions, and reads come from a pool until
 * ClearPool. Deploying one version withdraws the others and registers that version's event
 * subscribers. The runtime start listener registers the subscribers of deployed versions again.
 * Heard publishes an event directly and reports whether a registered subscriber reacted.
 */
using VALRELIO.Runtime.Core;
using VALRELIO.Workflow.Common.Exceptions;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines;
using VALRELIO.Workflow.WorkflowEngines.Publisher;
using VALRELIO.Workflow.WorkflowEngines.Service;
using VALRELIO.Workflow.WorkflowEngines.Subscribers;
using Xunit;

namespace VALRELIO.Workflow.Tests
{
    public class ProcessRepositoryTests : WorkflowTestBase
    {
        private readonly IProcessRepositoryService _repository = WorkflowServiceFactory.GetWorkflowService().GetProcessRepositoryService();

        private static bool Heard(string eventName, int version)
        {
            // Clearing first makes the result reflect only this one publish; the task carries just
            // the code and version that subscribers are matched on.
            RecordingHandler.Events.Clear();
            WorkflowEventPublisher.Publish(eventName, new Task { ID = "t", ProcessCode = "leave", ProcessVersion = version });
            return RecordingHandler.Events.Count > 0;
        }

        [Fact]
        public void ReleaseNumbersVersionsAndReadsComeFromThePoolUntilCleared()
        {
            Process.Process leave = Leave();
            // Releasing the same definition twice gives versions 1 and 2; GetProcess without a
            // version returns the latest, and an unknown code returns null.
            _repository.ReleaseProcess(leave);
            _repository.ReleaseProcess(leave);

            Assert.Equal(2, _repository.GetProcess("leave").Version);
            Assert.Equal(1, _repository.GetProcess("leave", 1).Version);
            Assert.Equal("approve", _repository.GetProcess("leave", 1).Units[1].Code);
            Assert.Null(_repository.GetProcess("unknown"));

            Process.Process renamed = Leave("Check");
            renamed.Version = 1;
            // Version = 1 overwrites release 1, but the pooled copy still reads Approve until
            // ClearPool.
            _repository.ReleaseProcess(renamed);
            Assert.Equal("Approve", _repository.GetProcess("leave", 1).Units[1].Name);
            _repository.ClearPool();
            Assert.Equal("Check", _repository.GetProcess("leave", 1).Units[1].Name);
            Assert.Equal(2, _repository.GetProcess("leave").Version);
        }

        [Fact]
        public void DeployingAVersionWithdrawsTheOthers()
        {
            _repository.ReleaseProcess(Leave());
            _repository.ReleaseProcess(Leave());
            // A version that is released but not deployed has no deployed version and no
            // subscribers.
            Assert.Null(_repository.GetDeployProcess("leave"));
            Assert.Empty(_repository.GetSubscribers("startProcess"));

            _repository.DeployProcess("leave", 1);
            Assert.Equal(1, _repository.GetDeployProcess("leave").Version);

            // Deploying version 2 withdraws version 1, and the single endProcess subscriber now
            // belongs to version 2.
            _repository.DeployProcess("leave", 2);
            Assert.Null(_repository.GetDeployProcess("leave", 1));
            Assert.Equal(2, _repository.GetDeployProcess("leave").Version);
            WorkflowSubscriber subscriber = Assert.Single(_repository.GetSubscribers("endProcess"));
            Assert.Equal(new object[] { "endProcess", "leave", 2 }, new object[] { subscriber.EventName, subscriber.ProcessCode, subscriber.ProcessVersion });

            _repository.UnDeployProcess("leave");
            Assert.Null(_repository.GetDeployProcess("leave"));
            Assert.Empty(_repository.GetSubscribers("endProcess"));
            Assert.Throws<WorkflowException>(() => _repository.DeployProcess("unknown"));
        }

        [Fact]
        public void DeployingRegistersTheSubscribersAndWithdrawingUnregistersThem()
        {
            _repository.ReleaseProcess(Leave());
            Assert.False(Heard("startProcess", 1));

            _repository.DeployProcess("leave");
            Assert.True(Heard("startProcess", 1));
            // Subscribers match on event name and version, so advance and version 2 are not heard.
            Assert.False(Heard("advance", 1));
            Assert.False(Heard("startProcess", 2));

            _repository.UnDeployProcess("leave", 1);
            Assert.False(Heard("startProcess", 1));
        }

        [Fact]
        public void TheRuntimeStartRegistersTheDeployedSubscribersAgain()
        {
            _repository.ReleaseProcess(Leave());
            _repository.DeployProcess("leave");
            // After the unregister call with 0 nothing is heard, although the process stays
            // deployed; OnStart registers its subscribers again.
            WorkflowEventSubscriber.UnRegister("leave", 0);
            Assert.False(Heard("startProcess", 1));

            new StartupListener().OnStart(new RuntimeEventArgs());
            Assert.True(Heard("startProcess", 1));
        }
    }
}
