using System;
using VALRELIO.Workflow.Common.Context;
using VALRELIO.Workflow.Common.Exceptions;
using VALRELIO.Workflow.Orgs;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.Publisher;

namespace VALRELIO.Workflow.TaskEngines
{
    /// <summary>
    /// The actions on a standalone task, and what the process engine does not override. After each
    /// action that changes a task, an event named like its command is published.
    /// </summary>
    public class TaskRunTimeEngine : ITaskRunTimeEngine
    {
        private readonly User _executor = new User();

        public User Executor
        {
            get { return _executor; }
        }

        /// <summary>
        /// A new running standalone task from the control's fields, for the control's first actor
        /// or else Executor.
        /// </summary>
        public virtual Task Start(TaskControl control)
        {
            Task task = DoCreateTask(new Task(), control.Actors.Count > 0 ? control.Actors[0] : Executor);
            task.Type = TaskType.Standalone;
            task.Kind = control.Kind;
            task.ProcessCode = control.ProcessCode;
            task.ProcessName = control.ProcessName;
            task.ProcessVersion = control.ProcessVersion;
            task.UnitCode = control.UnitCode;
            task.UnitName = control.UnitName;
            task.Topics = DoGetParameter("topics");
            task.Data = DoGetParameter("data");
            DoRecord(task);
            DoPublish("startTask", task);
            return task;
        }

        public virtual TaskControl AdvanceQuery(Task task)
        {
            return DoCreateControl(task);
        }

        public virtual void Advance(Task task, TaskControl control)
        {
            DoClose(task, TaskStatus.Completed);
            DoPublish("advance", task);
        }

        public void Finish(Task task, TaskControl control)
        {
            Execute(task, TaskStatus.Completed);
        }

        public void Execute(Task task, TaskStatus status)
        {
            DoClose(task, status);
            DoPublish("finish", task);
        }

        public TaskControl AbortQuery(Task task)
        {
            return DoCreateControl(task);
        }

        public void Abort(Task task, TaskControl control)
        {
            DoClose(task, TaskStatus.Aborted);
            DoPublish("abort", task);
        }

        /// <summary>
        /// The task's creator.
        /// </summary>
        public virtual TaskControl BackQuery(Task task)
        {
            TaskControl control = DoCreateControl(task);
            control.NextItems.Add(DoCreateItem(task.UnitCode, task.UnitName, new User { ID = task.CreatorFullID, Name = task.CreatorFullName }));
            return control;
        }

        /// <summary>
        /// The task goes back to its creator.
        /// </summary>
        public virtual void Back(Task task, TaskControl control)
        {
            DoCheckRunning(task);
            DoRecord(task);
            task.ExecutorFullID = task.CreatorFullID;
            task.ExecutorFullName = task.CreatorFullName;
            DoPublish("back", task);
        }

        public virtual TaskControl TransQuery(Task task)
        {
            return DoCreateControl(task);
        }

        /// <summary>
        /// The task goes to the control's first actor.
        /// </summary>
        public void Trans(Task task, TaskControl control)
        {
            if (control == null || control.Actors.Count == 0)
                throw new WorkflowException("Task " + task.ID + " has no one to be transferred to.");
            DoCheckRunning(task);
            DoRecord(task);
            task.ExecutorFullID = control.Actors[0].ID;
            task.ExecutorFullName = control.Actors[0].Name;
            DoPublish("trans", task);
        }

        public void Open(Task task)
        {
            task.Opened = true;
            DoRecord(task);
            DoPublish("open", task);
        }

        public void Timeout(Task task)
        {
            task.TimedOut = true;
            DoRecord(task);
            DoPublish("timeout", task);
        }

        /// <summary>
        /// The task's executor.
        /// </summary>
        public TaskControl HurryQuery(Task task)
        {
            TaskControl control = DoCreateControl(task);
            control.Actors.Add(DoGetExecutor(task));
            return control;
        }

        public void Hurry(Task task, TaskControl control)
        {
            task.HurryCount++;
            DoRecord(task);
            DoPublish("hurry", task);
        }

        public TaskControl ChangeQuery(Task task)
        {
            return DoCreateControl(task);
        }

        /// <summary>
        /// Rewrites remark and result, of a closed task too.
        /// </summary>
        public void Change(Task task, TaskControl control)
        {
            DoRecord(task);
            DoPublish("change", task);
        }

        /// <summary>
        /// A completed task runs again.
        /// </summary>
        public virtual void Recover(Task task)
        {
            if (task.Status != TaskStatus.Completed)
                throw new WorkflowException("Task " + task.ID + " is not completed.");
            DoSetStatus(task, TaskStatus.Running);
            DoRecord(task);
            DoPublish("recover", task);
        }

        /// <summary>
        /// A standalone task has no definition to take anything again from.
        /// </summary>
        public virtual void Refresh(Task task)
        {
        }

        public virtual TaskControl SignalQuery(Task task, string signal)
        {
            return DoCreateControl(task);
        }

        /// <summary>
        /// Closes the task with the signal as its result.
        /// </summary>
        public virtual void Signal(Task task, string signal, TaskControl control)
        {
            DoClose(task, TaskStatus.Completed);
            task.Result = signal;
            DoPublish("signal", task);
        }

        /// <summary>
        /// A parameter of the action that runs now; null when it has none.
        /// </summary>
        protected string DoGetParameter(string key)
        {
            WorkflowContext context = WorkflowContextManager.WorkflowContext;
            return context == null ? null : context.GetString(key);
        }

        /// <summary>
        /// Records the remark and the result that the current action was given.
        /// </summary>
        protected void DoRecord(Task task)
        {
            WorkflowContext context = WorkflowContextManager.WorkflowContext;
            if (context == null)
                return;
            if (context.Data.ContainsKey("remark"))
                task.Remark = context.GetString("remark");
            if (context.Data.ContainsKey("result"))
                task.Result = context.GetString("result");
        }

        protected void DoPublish(string eventName, Task task)
        {
            WorkflowEventPublisher.Publish(eventName, task);
        }

        /// <summary>
        /// Refuses a task that is not running, or whose flow is not.
        /// </summary>
        protected void DoCheckRunning(Task task)
        {
            if (task.Status != TaskStatus.Running || task.GetRoot().Status != TaskStatus.Running)
                throw new WorkflowException("Task " + task.ID + " or its flow is not running.");
        }

        protected void DoClose(Task task, TaskStatus status)
        {
            DoCheckRunning(task);
            DoRecord(task);
            DoSetStatus(task, status);
        }

        protected static void DoSetStatus(Task task, TaskStatus status)
        {
            task.Status = status;
            if (status == TaskStatus.Completed || status == TaskStatus.Aborted)
                task.FinishTime = DateTime.Now;
            else if (status == TaskStatus.Running)
                task.FinishTime = null;
        }

        /// <summary>
        /// A new running task of its own flow, created by Executor, for actor.
        /// </summary>
        protected Task DoCreateTask(Task task, User actor)
        {
            task.ID = Guid.NewGuid().ToString("N");
            task.FlowID = task.ID;
            task.Status = TaskStatus.Running;
            task.CreatorFullID = Executor.ID;
            task.CreatorFullName = Executor.Name;
            task.ExecutorFullID = actor.ID;
            task.ExecutorFullName = actor.Name;
            task.CreateTime = DateTime.Now;
            return task;
        }

        /// <summary>
        /// A control with the task's type, kind, process and unit.
        /// </summary>
        protected static TaskControl DoCreateControl(Task task)
        {
            TaskControl control = new TaskControl();
            control.Type = task.Type;
            control.Kind = task.Kind;
            control.ProcessCode = task.ProcessCode;
            control.ProcessName = task.ProcessName;
            control.ProcessVersion = task.ProcessVersion;
            control.UnitCode = task.UnitCode;
            control.UnitName = task.UnitName;
            return control;
        }

        protected static User DoGetExecutor(Task task)
        {
            return new User { ID = task.ExecutorFullID, Name = task.ExecutorFullName };
        }

        protected static TaskControlItem DoCreateItem(string unitCode, string unitName, params User[] actors)
        {
            TaskControlItem item = new TaskControlItem();
            item.UnitCode = unitCode;
            item.UnitName = unitName;
            item.Actors.AddRange(actors);
            return item;
        }
    }
}
