/*
 * Exercises the process and task services on the leave definition, whose units the assertions
 * expect to be apply for u1, approve for u2 and u3, and archive for u4. Each test starts flows as
 * u1/Ann and moves them with queries and actions. It then reloads tasks from the task repository
 * to check what was saved. Queries return a TaskControl that the test may prune and pass to the
 * matching action. A null control lets the action follow the definition instead.
 */
using System.Linq;
using VALRELIO.Workflow.Common.Exceptions;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.Service;
using Xunit;

namespace VALRELIO.Workflow.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor's release and deploy run again
    /// before every test.
    /// </summary>
    public class ProcessEngineTests : WorkflowTestBase
    {
        /// <summary>
        /// The service is bound to u1/Ann, so flows started through it are created by u1.
        /// </summary>
        private readonly IWorkflowService _service = WorkflowServiceFactory.GetWorkflowService("u1", "Ann");
        private readonly IProcessService _process;
        private readonly ITaskService _tasks;

        public ProcessEngineTests()
        {
            _process = _service.GetProcessService();
            _tasks = _service.GetTaskService();
            // Release must come before deploy, because ProcessRepositoryTests show that
            // DeployProcess throws WorkflowException for a code that was never released.
            _service.GetProcessRepositoryService().ReleaseProcess(Leave());
            _service.GetProcessRepositoryService().DeployProcess("leave");
        }

        /// <summary>
        /// Reading from the repository makes each assertion see the state saved by the last action.
        /// </summary>
        private Task Load(string id)
        {
            return _service.GetTaskRepositoryService().LoadTask(id);
        }

        /// <summary>
        /// The running task of that unit in the flow.
        /// </summary>
        private Task Running(string flowID, string unitCode)
        {
            // Returns null when no task of that unit is running, which later tests use to check
            // that a unit was left; if several match, Find returns the first in Children order.
            return Load(flowID).Children.Find(t => t.UnitCode == unitCode && t.Status == TaskStatus.Running);
        }

        /// <summary>
        /// A flow whose apply task is completed and whose approve task, Bob's, runs.
        /// </summary>
        private string StartAndAdvance()
        {
            // Version 0 is passed, yet the flow gets version 1, the only one deployed here;
            // "order=7" is the entity data by which the store later finds the flow.
            return _process.StartAndAdvance("leave", 0, null, "Leave of Ann", "order=7").ID;
        }

        [Fact]
        public void StartKeepsARunningFlowAndItsFirstTaskAndIsHeard()
        {
            // The query offers the first unit, apply, with the starting user u1 as its only listed
            // actor.
            TaskControl control = _process.StartQueryEx("leave", 0, "Leave of Ann", "order=7");
            Assert.Equal(new[] { "apply", "u1" }, new[] { control.NextItems[0].UnitCode, control.NextItems[0].Actors[0].ID });

            // With a null control the flow root keeps topics, data and entity, and records the
            // deployed version 1 rather than the 0 that was passed.
            Task flow = Load(_process.StartEx("leave", 0, "Leave of Ann", "order=7", null).ID);
            Assert.Equal(new object[] { TaskStatus.Running, "Leave of Ann", "order=7", "LeaveForm", 1 }, new object[] { flow.Status, flow.Topics, flow.Data, flow.Entity, flow.ProcessVersion });
            Task apply = Assert.Single(flow.Children);
            Assert.Equal(new object[] { "apply", "u1", TaskStatus.Running, true }, new object[] { apply.UnitCode, apply.ExecutorFullID, apply.Status, apply.UserTask });
            // Exactly one event, startProcess carrying the flow root's ID, is heard for a start.
            Assert.Equal(new[] { "startProcess:" + flow.ID }, RecordingHandler.Events);

            // An unknown code and an undeployed one are both refused, so a start needs a deployed
            // version and a release alone is not enough.
            Assert.Throws<WorkflowException>(() => _process.StartEx("unknown", 0, "", "", null));
            _service.GetProcessRepositoryService().UnDeployProcess("leave");
            Assert.Throws<WorkflowException>(() => _process.StartEx("leave", 0, "", "", null));
        }

        [Fact]
        public void ServiceUtilsStartsFlowsForTheRequestUser()
        {
            // BeginRequest takes names and values in pairs; ServiceUtils reads userFID and
            // userFName from the request, as ServiceFactoryTests also show.
            BeginRequest("userFID", "u1", "userFName", "Ann");
            ServiceUtils.StartProcess("leave", 0, "Leave of Ann", "order=7");
            // The flow is found by code, version 1 and data, and Assert.Single also proves that
            // only one flow with order=7 was started.
            string flowID = Assert.Single(_service.GetTaskRepositoryService().GetActiveFlowID("leave", 1, "order=7"));
            Assert.Equal("u1", Load(flowID).CreatorFullID);
            Assert.Equal("u1", Running(flowID, "apply").ExecutorFullID);

            // The different data, order=8, keeps this flow apart from the first one in the lookup
            // below.
            ServiceUtils.StartProcessAndAdvance("leave", 0, "Leave of Ann", "order=8");
            flowID = Assert.Single(_service.GetTaskRepositoryService().GetActiveFlowID("leave", 1, "order=8"));
            // The advancing variant completes apply and leaves approve running for u2, the first
            // approve actor.
            Assert.Equal("u2", Running(flowID, "approve").ExecutorFullID);
        }

        [Fact]
        public void StartAndAdvanceCompletesTheFirstTaskAndOpensTheNext()
        {
            string flowID = StartAndAdvance();
            // After StartAndAdvance the flow has exactly two children: the completed apply task
            // and the running approve task for Bob.
            Assert.Equal(TaskStatus.Completed, Load(flowID).Children[0].Status);
            Assert.Equal("Bob", Running(flowID, "approve").ExecutorFullName);
            Assert.Equal(2, Load(flowID).Children.Count);
        }

        [Fact]
        public void AdvanceFollowsTheControlThenTheDefinitionAndEndsTheFlowAfterTheLastUnit()
        {
            string flowID = _process.StartEx("leave", 0, "Leave of Ann", "order=7", null).ID;
            string applyID = Running(flowID, "apply").ID;
            // The query offers approve with both actors u2 and u3, and the caller may prune them
            // before passing the control back.
            TaskControl control = _tasks.AdvanceQueryEx(applyID, "", "");
            TaskControlItem approve = Assert.Single(control.NextItems);
            Assert.Equal(new[] { "approve", "u2", "u3" }, new[] { approve.UnitCode, approve.Actors[0].ID, approve.Actors[1].ID });

            // Removing u2 leaves u3, so the advance must create the approve task for u3, which the
            // check on Children[1] below confirms.
            approve.Actors.RemoveAt(0);
            // The remark is stored on the task being advanced, apply.
            _tasks.AdvanceEx(applyID, "please", "", control);
            Assert.Equal("please", Load(applyID).Remark);
            // With a null control the next unit and actor come from the definition: archive for
            // u4.
            _tasks.AdvanceEx(Running(flowID, "approve").ID, "", "", null);
            Assert.Equal("u3", Load(flowID).Children[1].ExecutorFullID);
            Task archive = Running(flowID, "archive");
            Assert.Equal("u4", archive.ExecutorFullID);

            // Advancing from the last unit completes the flow root and publishes endProcess; it is
            // Events[1] because startProcess is Events[0].
            _tasks.AdvanceEx(archive.ID, "", "", null);
            Assert.Equal(TaskStatus.Completed, Load(flowID).Status);
            Assert.Equal("endProcess:" + flowID, RecordingHandler.Events[1]);
            // Once the flow has ended, a query from archive returns no next items instead of
            // throwing.
            Assert.Empty(_tasks.AdvanceQuery(archive.ID).NextItems);
        }

        [Fact]
        public void SmartAdvanceMovesByTheTriggerOfTheResult()
        {
            // The result passed to SmartAdvanceEx selects the path: no, Reject and Return each
            // lead back to apply, and yes leads on to archive. Apply is advanced between rounds so
            // that approve runs again.
            string flowID = StartAndAdvance();
            _tasks.SmartAdvanceEx(Running(flowID, "approve").ID, "", "no", null);
            Assert.Equal("u1", Running(flowID, "apply").ExecutorFullID);

            _tasks.AdvanceEx(Running(flowID, "apply").ID, "", "", null);
            _tasks.SmartAdvanceEx(Running(flowID, "approve").ID, "", "Reject", null);
            Assert.NotNull(Running(flowID, "apply"));

            _tasks.AdvanceEx(Running(flowID, "apply").ID, "", "", null);
            // The query with the same result shows the unit that the action will open.
            Assert.Equal("apply", _tasks.SmartAdvanceQueryEx(Running(flowID, "approve").ID, "", "Return").NextItems[0].UnitCode);
            _tasks.SmartAdvanceEx(Running(flowID, "approve").ID, "", "Return", null);
            Assert.NotNull(Running(flowID, "apply"));

            _tasks.AdvanceEx(Running(flowID, "apply").ID, "", "", null);
            _tasks.SmartAdvanceEx(Running(flowID, "approve").ID, "", "yes", null);
            // After yes no approve task is running, so the lookup returns null.
            Assert.Null(Running(flowID, "approve"));
            Assert.Equal("u4", Running(flowID, "archive").ExecutorFullID);

            // This overload takes the task object itself rather than its ID; from archive it moves
            // the flow back to approve for u2.
            _tasks.SmartAdvance("back", Running(flowID, "archive"), null, "result=yes");
            Assert.Null(Running(flowID, "archive"));
            Assert.Equal("u2", Running(flowID, "approve").ExecutorFullID);
        }

        [Fact]
        public void BackReopensTheTaskThatCreatedThisOneAndIsRefusedOnTheFirst()
        {
            string flowID = StartAndAdvance();
            Task approve = Running(flowID, "approve");
            Assert.Equal("apply", _tasks.BackQuery(approve.ID).NextItems[0].UnitCode);
            // Back completes approve with its remark and opens a new apply task for u1, whose
            // PreviousID points to the approve task it came back from.
            _tasks.BackEx(approve.ID, "incomplete", "", null);
            Assert.Equal(new object[] { TaskStatus.Completed, "incomplete" }, new object[] { Load(approve.ID).Status, Load(approve.ID).Remark });
            Task apply = Running(flowID, "apply");
            Assert.Equal(new object[] { "u1", approve.ID }, new object[] { apply.ExecutorFullID, apply.PreviousID });

            // The first task of a flow has nothing to go back to: the query offers nothing, the
            // action throws, and the task stays running.
            string first = _process.StartEx("leave", 0, "", "order=8", null).Children[0].ID;
            Assert.Empty(_tasks.BackQuery(first).NextItems);
            Assert.Throws<WorkflowException>(() => _tasks.BackEx(first, "", "", null));
            Assert.Equal(TaskStatus.Running, Load(first).Status);
        }

        [Fact]
        public void TransferOffersAndGivesTheTaskToTheUnitsOtherActors()
        {
            string approveID = Running(StartAndAdvance(), "approve").ID;
            // Only the unit's other actor is offered: approve lists u2 and u3, Bob (u2) holds the
            // task, so the offer is u3.
            TaskControl control = _tasks.TransQuery(approveID);
            Assert.Equal("u3", Assert.Single(control.Actors).ID);
            _tasks.Trans(approveID, control);
            // The same task ID now names Cid as executor and is still running.
            Assert.Equal(new object[] { "Cid", TaskStatus.Running }, new object[] { Load(approveID).ExecutorFullName, Load(approveID).Status });
        }

        [Fact]
        public void SignalMovesToTheNamedUnit()
        {
            string flowID = _process.StartEx("leave", 0, "", "order=7", null).ID;
            string applyID = Running(flowID, "apply").ID;
            // Signal names the target unit directly and skips approve; an unknown unit throws in
            // both the query and the action.
            TaskControl control = _tasks.SignalQuery(applyID, "archive");
            Assert.Equal(new[] { "archive", "u4" }, new[] { control.NextItems[0].UnitCode, control.NextItems[0].Actors[0].ID });
            Assert.Throws<WorkflowException>(() => _tasks.SignalQuery(applyID, "nowhere"));
            Assert.Throws<WorkflowException>(() => _tasks.Signal(applyID, "nowhere", null));

            // Signal completes apply and opens archive for Dan.
            _tasks.Signal(applyID, "archive", null);
            Assert.Equal(TaskStatus.Completed, Load(applyID).Status);
            Assert.Equal("Dan", Running(flowID, "archive").ExecutorFullName);
        }

        [Fact]
        public void RecoverAbortsTheUnopenedNextTaskAndIsRefusedOnceItWasOpened()
        {
            string flowID = StartAndAdvance();
            string applyID = Load(flowID).Children[0].ID;
            string approveID = Running(flowID, "approve").ID;
            // Recover on the completed apply aborts the approve task it led to, which has not been
            // opened yet, and sets apply running again.
            _tasks.Recover(applyID);
            Assert.Equal(TaskStatus.Aborted, Load(approveID).Status);
            Assert.Equal(TaskStatus.Running, Load(applyID).Status);

            // In a second round the flow is advanced, recovered and advanced again, and the new
            // approve task is opened; after that Recover throws and apply stays completed.
            _tasks.AdvanceEx(applyID, "", "", null);
            _tasks.Recover(applyID);
            _tasks.AdvanceEx(applyID, "", "", null);
            _tasks.Open(Running(flowID, "approve").ID);
            Assert.Throws<WorkflowException>(() => _tasks.Recover(applyID));
            Assert.Equal(TaskStatus.Completed, Load(applyID).Status);
        }

        [Fact]
        public void RefreshTakesTheUnitNameAgainFromTheReleasedDefinition()
        {
            string flowID = StartAndAdvance();
            string approveID = Running(flowID, "approve").ID;
            IProcessRepositoryService repository = _service.GetProcessRepositoryService();
            // Releasing with Version = 1 overwrites released version 1, and ClearPool is needed
            // because reads come from a pool until it is cleared.
            Process.Process renamed = Leave("Check");
            renamed.Version = 1;
            repository.ReleaseProcess(renamed);
            repository.ClearPool();
            // Task Refresh takes the unit name of this one task from the released definition
            // again.
            _tasks.Refresh(approveID);
            Assert.Equal("Check", Load(approveID).UnitName);

            // Units[1] is approve. A process Refresh with null updates the tasks of the flow, and
            // apply keeps the name Apply because only approve was renamed.
            renamed.Units[1].Name = "Verify";
            repository.ReleaseProcess(renamed);
            repository.ClearPool();
            _process.Refresh(flowID, null);
            Assert.Equal("Verify", Load(approveID).UnitName);
            Assert.Equal("Apply", Load(flowID).Children[0].UnitName);
        }

        [Fact]
        public void PausePlayAndAbortMoveTheFlowWithItsRunningTasks()
        {
            string flowID = StartAndAdvance();
            string approveID = Running(flowID, "approve").ID;
            // The pause query lists the running tasks that a pause affects, here only approve.
            Assert.Equal("approve", Assert.Single(_process.PauseQueryEx(flowID, "", "").NextItems).UnitCode);
            _process.PauseEx(flowID, "holiday", "", null);
            // Prepend puts the root's status first: the root is paused, apply stays completed, and
            // approve is paused.
            Assert.Equal(new[] { TaskStatus.Paused, TaskStatus.Completed, TaskStatus.Paused }, Load(flowID).Children.ConvertAll(t => t.Status).Prepend(Load(flowID).Status));
            // A paused flow is returned by GetAbortedFlowID. A paused task refuses an advance, and
            // the flow refuses a second pause.
            Assert.Equal(new[] { flowID }, _service.GetTaskRepositoryService().GetAbortedFlowID("leave", 1, "order=7"));
            Assert.Throws<WorkflowException>(() => _tasks.AdvanceEx(approveID, "", "", null));
            Assert.Throws<WorkflowException>(() => _process.PauseEx(flowID, "", "", null));

            // Play is given the approve task's ID. Once the flow runs again, a play given the flow
            // ID throws.
            Assert.Equal("approve", Assert.Single(_process.PlayQueryEx(approveID, "", "").NextItems).UnitCode);
            _process.PlayEx(approveID, "", "", null);
            Assert.Equal(new[] { TaskStatus.Running, TaskStatus.Running }, new[] { Load(flowID).Status, Load(approveID).Status });
            Assert.Throws<WorkflowException>(() => _process.PlayEx(flowID, "", "", null));

            // Abort sets both the root and its running approve task to Aborted.
            _process.AbortEx(flowID, "", "", null);
            Assert.Equal(new[] { TaskStatus.Aborted, TaskStatus.Aborted }, new[] { Load(flowID).Status, Load(approveID).Status });

            // RealAbortEx and ServiceUtils.AbortProcess each leave the root of a fresh flow
            // aborted.
            string realAborted = StartAndAdvance();
            _process.RealAbortEx(realAborted, "", "", null);
            Assert.Equal(TaskStatus.Aborted, Load(realAborted).Status);
            string utilsAborted = StartAndAdvance();
            ServiceUtils.AbortProcess(utilsAborted);
            Assert.Equal(TaskStatus.Aborted, Load(utilsAborted).Status);
        }

        [Fact]
        public void NextActionRunsOnceAfterTheActionAndNeverInAQuery()
        {
            string flowID = _process.StartEx("leave", 0, "", "order=7", null).ID;
            string applyID = Running(flowID, "apply").ID;
            // The query with nextAction=pause shows approve as next but changes nothing, so the
            // root and apply are still running.
            Assert.Equal("approve", Assert.Single(_tasks.AdvanceQuery(applyID, "nextAction=pause").NextItems).UnitCode);
            Assert.Equal(new[] { TaskStatus.Running, TaskStatus.Running }, Load(flowID).Children.ConvertAll(t => t.Status).Prepend(Load(flowID).Status));

            // The action runs nextAction after advancing: approve is created, then paused together
            // with the root, and pauseProcess is heard once.
            _tasks.Advance(applyID, null, "remark=x", "nextAction=pause");
            Assert.Equal(new[] { TaskStatus.Paused, TaskStatus.Completed, TaskStatus.Paused }, Load(flowID).Children.ConvertAll(t => t.Status).Prepend(Load(flowID).Status));
            Assert.Equal("approve", Load(flowID).Children[1].UnitCode);
            Assert.Single(RecordingHandler.Events, "pauseProcess:" + flowID);
        }

        [Fact]
        public void TheStoreFindsTheTasksOfLiveFlows()
        {
            string flowID = StartAndAdvance();
            // Active tasks are found by code, version, unit and data, and active flows also by
            // entity name and data.
            Assert.Equal(new[] { Running(flowID, "approve").ID }, _service.GetTaskRepositoryService().GetActiveTaskID("leave", 1, "approve", "order=7"));
            Assert.Equal(new[] { flowID }, _service.GetTaskRepositoryService().GetActiveFlowID("LeaveForm", "order=7"));
        }
    }
}
