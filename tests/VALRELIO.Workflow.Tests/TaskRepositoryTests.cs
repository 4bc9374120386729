/*
 * Tests the task store. Flow builds a root with an apply child and an approve child on given
 * entity data. The tests save it and look it up by process, entity, unit, data and status. Saving
 * the root stores its children too. Loading a child links its parent and siblings unless told not
 * to.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.Service;
using Xunit;

namespace VALRELIO.Workflow.Tests
{
    public class TaskRepositoryTests : WorkflowTestBase
    {
        private readonly ITaskRepositoryService _repository = WorkflowServiceFactory.GetWorkflowService().GetTaskRepositoryService();

        /// <summary>
        /// A leave flow on data: a completed apply task and a running approve task.
        /// </summary>
        private static Task Flow(string id, string data, TaskStatus status = TaskStatus.Running, int version = 1)
        {
            // The root and its children all carry process code, version, entity and data, because
            // the lookups below filter on these.
            Task root = new Task { ID = id, Type = TaskType.ProcessFlow, Status = status, ProcessCode = "leave", ProcessVersion = version, Entity = "LeaveForm", Data = data };
            foreach (string unit in new[] { "apply", "approve" })
                root.Children.Add(new UserTask
                {
                    ID = id + "-" + unit, Type = TaskType.ProcessFlow, ProcessCode = "leave", ProcessVersion = version, UnitCode = unit, Entity = "LeaveForm", Data = data,
                    Status = unit == "apply" ? TaskStatus.Completed : status
                });
            return root;
        }

        [Fact]
        public void AFlowSavedFromItsRootLoadsBackLinkedAndIsDeletedWithItsChildren()
        {
            Task root = Flow("f1", "order-7");
            Task apply = root.Children[0];
            apply.Trigger = "[]";
            apply.ExecutorFullName = "Ann";
            apply.HurryCount = 2;
            apply.Opened = true;
            // A time with milliseconds checks that the stored time comes back exactly equal.
            apply.CreateTime = new DateTime(2026, 12, 1, 8, 30, 15, 123);
            _repository.SaveTask(root);

            Task loaded = _repository.LoadTask("f1-apply");
            // The saved subtype comes back: the child loads as UserTask, and ParentID and FlowID
            // both name the root.
            Assert.IsType<UserTask>(loaded);
            Assert.Equal(new object[] { TaskStatus.Completed, "apply", "[]", "Ann", 2, true, apply.CreateTime, null, "f1", "f1" },
                new object[] { loaded.Status, loaded.UnitCode, loaded.Trigger, loaded.ExecutorFullName, loaded.HurryCount, loaded.Opened, loaded.CreateTime, loaded.FinishTime, loaded.ParentID, loaded.FlowID });
            Assert.Equal("f1", loaded.Parent.ID);
            Assert.Equal(TaskType.ProcessFlow, loaded.Parent.Type);
            Assert.Equal(new[] { "f1-apply", "f1-approve" }, loaded.Parent.Children.ConvertAll(t => t.ID));
            // With false no parent is linked; an unknown ID loads as null.
            Assert.Null(_repository.LoadTask("f1-apply", false).Parent);
            Assert.Null(_repository.LoadTask("unknown"));

            _repository.SaveTasks(new List<Task> { new Task { ID = "s1" }, new Task { ID = "s2" } });
            Assert.NotNull(_repository.LoadTask("s2"));

            // Deleting with false removes only s1. Deleting f1 without it also removes its
            // children, while the unrelated s2 stays.
            _repository.DeleteTask("s1", false);
            Assert.Null(_repository.LoadTask("s1"));
            _repository.DeleteTask("f1");
            Assert.Null(_repository.LoadTask("f1-approve"));
            Assert.NotNull(_repository.LoadTask("s2"));
        }

        [Fact]
        public void FlowsAreFoundByProcessOrEntityDataAndStatus()
        {
            _repository.SaveTask(Flow("running", "order-7"));
            _repository.SaveTask(Flow("aborted", "order-7", TaskStatus.Aborted));
            _repository.SaveTask(Flow("paused", "order-7", TaskStatus.Paused, 2));
            _repository.SaveTask(Flow("other", "order-8"));

            Assert.Equal(new[] { "running" }, _repository.GetActiveFlowID("leave", 1, "order-7"));
            // Version 0 matches every version, a paused flow counts as aborted, and results come
            // in the order the flows were saved.
            Assert.Equal(new[] { "aborted", "paused" }, _repository.GetAbortedFlowID("leave", 0, "order-7"));
            Assert.Equal(new[] { "aborted" }, _repository.GetAbortedFlowID("leave", 1, "order-7"));
            Assert.Equal(new[] { "running" }, _repository.GetActiveFlowID("LeaveForm", "order-7"));
            Assert.Equal(new[] { "aborted", "paused" }, _repository.GetAbortedFlowID("LeaveForm", "order-7"));
            // GetFlowID ignores status and returns running, aborted and paused flows.
            Assert.Equal(new[] { "running", "aborted", "paused" }, _repository.GetFlowID("leave", 0, "order-7"));
        }

        [Fact]
        public void TasksAreFoundByUnitDataAndStatusOrByTheCallersFilter()
        {
            _repository.SaveTask(Flow("running", "order-7"));
            _repository.SaveTask(Flow("paused", "order-7", TaskStatus.Paused));

            // Version 2 has no saved tasks here, so the version filter gives an empty result.
            Assert.Equal(new[] { "running-approve" }, _repository.GetActiveTaskID("leave", 1, "approve", "order-7"));
            Assert.Equal(new[] { "running-approve" }, _repository.GetActiveTaskID("approve", "LeaveForm", "order-7"));
            Assert.Equal(new[] { "running-approve", "paused-approve" }, _repository.GetTaskID("approve", "LeaveForm", "order-7"));
            Assert.Empty(_repository.GetActiveTaskID("leave", 2, "approve", "order-7"));
            // The single-string overload takes a filter over task columns, here on UnitCode,
            // across both flows.
            Assert.Equal(new[] { "running-apply", "paused-apply" }, _repository.GetTaskID("UnitCode = 'apply'"));
        }
    }
}
