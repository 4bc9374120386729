/*
 * Tests task actions on standalone tasks. Start builds a review task for Bob from a hand-made
 * control. Each test runs actions by task ID and reloads through a fresh service to check what was
 * stored. The actors of a control decide who gets a task, and queries take TipsMode from the
 * message configuration.
 */
using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.Common.Exceptions;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.Service;
using Xunit;

namespace VALRELIO.Workflow.Tests
{
    public class TaskEngineTests : WorkflowTestBase
    {
        private readonly ITaskService _tasks = WorkflowServiceFactory.GetWorkflowService("u1", "Ann").GetTaskService();

        /// <summary>
        /// A standalone review task for Bob, started by Ann.
        /// </summary>
        private string Start()
        {
            // The control's first actor, Bob (u2), becomes executor, and the service's user, Ann
            // (u1), becomes creator.
            TaskControl control = new TaskControl { UnitCode = "review", UnitName = "Review", Actors = { U("u2", "Bob") } };
            return _tasks.Start(control).ID;
        }

        private static Task Load(string id)
        {
            // A new service for each load makes assertions read the stored task.
            return WorkflowServiceFactory.GetWorkflowService("u1", "Ann").GetTaskRepositoryService().LoadTask(id);
        }

        [Fact]
        public void StartKeepsARunningTaskOfTheControlsActorCreatedByTheCaller()
        {
            Task task = Load(Start());
            Assert.Equal(new object[] { TaskStatus.Running, TaskType.Standalone, "review", "u2", "Bob", "u1", "Ann" },
                new object[] { task.Status, task.Type, task.UnitCode, task.ExecutorFullID, task.ExecutorFullName, task.CreatorFullID, task.CreatorFullName });
        }

        [Fact]
        public void OpenTimeoutAndHurryMarkTheTask()
        {
            string id = Start();
            _tasks.Open(id);
            // Open, Timeout and Hurry only set flags and the hurry count, so the task keeps
            // running.
            _tasks.Timeout(id);
            // The hurry query offers the executor, u2.
            Assert.Equal("u2", Assert.Single(_tasks.HurryQuery(id).Actors).ID);
            _tasks.HurryEx(id, "please", "", null);

            Task task = Load(id);
            Assert.True(task.Opened);
            Assert.True(task.TimedOut);
            Assert.Equal(1, task.HurryCount);
            Assert.Equal(TaskStatus.Running, task.Status);
        }

        [Fact]
        public void FinishAndAdvanceCompleteTheTaskOnceWithTheirRemarkAndResult()
        {
            string finished = Start();
            _tasks.Finish(finished);
            Assert.Equal(TaskStatus.Completed, Load(finished).Status);
            // A completed task cannot be finished again.
            Assert.Throws<WorkflowException>(() => _tasks.Finish(finished));

            string advanced = Start();
            // Advancing a standalone task completes it, stores the remark and result, and sets a
            // finish time.
            _tasks.AdvanceEx(advanced, "done", "ok", null);
            Task task = Load(advanced);
            Assert.Equal(new object[] { TaskStatus.Completed, "done", "ok" }, new object[] { task.Status, task.Remark, task.Result });
            Assert.NotNull(task.FinishTime);
        }

        [Fact]
        public void AbortAndRealAbortAbortTheTask()
        {
            string aborted = Start();
            _tasks.AbortEx(aborted, "no longer needed", "", null);
            Assert.Equal(TaskStatus.Aborted, Load(aborted).Status);

            string realAborted = Start();
            _tasks.RealAbortEx(realAborted, "", "", null);
            Assert.Equal(TaskStatus.Aborted, Load(realAborted).Status);
        }

        [Fact]
        public void TransferGivesTheTaskToTheControlsFirstActorAndBackToItsCreator()
        {
            string id = Start();
            // Passing the transfer query back unchanged throws and the executor stays u2. Adding
            // Cid gives the control the first actor that the transfer moves the task to.
            Assert.Throws<WorkflowException>(() => _tasks.TransEx(id, "", "", _tasks.TransQuery(id)));
            Assert.Equal("u2", Load(id).ExecutorFullID);

            TaskControl control = _tasks.TransQuery(id);
            control.Actors.Add(U("u3", "Cid"));
            _tasks.TransEx(id, "over to Cid", "", control);
            Assert.Equal(new[] { "u3", "Cid", "over to Cid" }, new[] { Load(id).ExecutorFullID, Load(id).ExecutorFullName, Load(id).Remark });

            // Back on the transferred task returns it to its creator u1, and it keeps running.
            _tasks.BackEx(id, "", "", null);
            Assert.Equal(new object[] { "u1", TaskStatus.Running }, new object[] { Load(id).ExecutorFullID, Load(id).Status });
        }

        [Fact]
        public void ChangeRewritesRemarkAndResultOfACompletedTask()
        {
            string id = Start();
            _tasks.AdvanceEx(id, "done", "ok", null);
            // Change works on a completed task and leaves its status Completed.
            _tasks.ChangeEx(id, "new remark", "new result", null);
            Task task = Load(id);
            Assert.Equal(new object[] { TaskStatus.Completed, "new remark", "new result" }, new object[] { task.Status, task.Remark, task.Result });
        }

        [Fact]
        public void RecoverRunsACompletedTaskAgain()
        {
            string id = Start();
            // Recover refuses a running task; after Finish it sets the task running again and
            // clears FinishTime.
            Assert.Throws<WorkflowException>(() => _tasks.Recover(id));
            _tasks.Finish(id);
            _tasks.Recover(id);
            Assert.Equal(TaskStatus.Running, Load(id).Status);
            Assert.Null(Load(id).FinishTime);
        }

        [Fact]
        public void SignalClosesAStandaloneTaskWithTheSignalAsResult()
        {
            string id = Start();
            // On a standalone task the signal name becomes the Result.
            _tasks.Signal(id, "done", null);
            Assert.Equal(new object[] { TaskStatus.Completed, "done" }, new object[] { Load(id).Status, Load(id).Result });
        }

        [Fact]
        public void QueriesGiveTheConfiguredTipsModeToItemsWithoutOne()
        {
            string id = Start();
            // Message.Mode is set globally; the back query offers the creator u1 and copies the
            // mode onto the control and its item.
            WorkflowConfig.Instance().Message.Mode = "mail";
            TaskControl control = _tasks.BackQuery(id);
            Assert.Equal(new[] { "mail", "mail" }, new[] { control.TipsMode, Assert.Single(control.NextItems).TipsMode });
            Assert.Equal("u1", control.NextItems[0].Actors[0].ID);

            // An empty mode leaves TipsMode null on both the control and its item.
            WorkflowConfig.Instance().Message.Mode = "";
            control = _tasks.BackQuery(id);
            Assert.Equal(new string[] { null, null }, new[] { control.TipsMode, control.NextItems[0].TipsMode });
        }
    }
}
