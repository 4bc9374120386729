using System.Collections.Generic;
using VALRELIO.Workflow.Common.Exceptions;
using VALRELIO.Workflow.Orgs;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.ProcessInstances;
using VALRELIO.Workflow.TaskEngines;
using VALRELIO.Workflow.Tasks;

namespace VALRELIO.Workflow.ProcessRunTimeEngines
{
    /// <summary>
    /// The actions on the tasks of a process flow: a root task with a unit task (UserTask) for each
    /// step, moved along the units of the definition.
    /// </summary>
    public class ProcessRunTimeEngine : TaskRunTimeEngine, IProcessRunTimeEngine
    {
        private readonly ProcessInstance _processInstance = new ProcessInstance();

        /// <summary>
        /// Null when the process is not deployed.
        /// </summary>
        public Process.Process Process { get; set; }

        public ProcessInstance ProcessInstance
        {
            get { return _processInstance; }
        }

        /// <summary>
        /// One next item: the first unit and its actors.
        /// </summary>
        public TaskControl StartProcessQuery()
        {
            DoCheckProcess();
            TaskControl control = new TaskControl();
            control.Type = TaskType.ProcessFlow;
            control.ProcessCode = Process.Code;
            control.ProcessName = Process.Name;
            control.ProcessVersion = Process.Version;
            control.NextItems.Add(DoCreateItem(Process.Units[0]));
            return control;
        }

        /// <summary>
        /// A flow root with the current action's topics and data, and a task for the first unit.
        /// </summary>
        public void StartProcess(TaskControl control)
        {
            DoCheckProcess();
            Task root = DoCreateTask(new Task(), Executor);
            root.Type = TaskType.ProcessFlow;
            root.ProcessCode = Process.Code;
            root.ProcessName = Process.Name;
            root.ProcessVersion = Process.Version;
            root.Entity = Process.Entity;
            root.Topics = DoGetParameter("topics");
            root.Data = DoGetParameter("data");
            ProcessInstance.Task = root;
            DoOpenUnits(null, new List<ProcessUnit> { Process.Units[0] }, control);
            DoPublish("startProcess", root);
        }

        public override Task Start(TaskControl control)
        {
            StartProcess(control);
            return ProcessInstance.Task;
        }

        /// <summary>
        /// The units that follow the task's unit, each with its actors.
        /// </summary>
        public override TaskControl AdvanceQuery(Task task)
        {
            TaskControl control = DoCreateControl(task);
            control.NextItems.AddRange(DoGetNextUnits(task).ConvertAll(DoCreateItem));
            return control;
        }

        /// <summary>
        /// Closes the task and opens the units that follow; after a unit that nothing follows the
        /// flow ends once no other task of it runs.
        /// </summary>
        public override void Advance(Task task, TaskControl control)
        {
            DoClose(task, TaskStatus.Completed);
            List<ProcessUnit> units = DoGetNextUnits(task);
            DoOpenUnits(task, units, control);
            DoPublish("advance", task);
            Task root = ProcessInstance.Task;
            if (units.Count == 0 && !root.Children.Exists(t => t.Status == TaskStatus.Running))
            {
                DoSetStatus(root, TaskStatus.Completed);
                DoPublish("endProcess", root);
            }
        }

        /// <summary>
        /// The unit and executor of the task whose move created this one; none for the first unit.
        /// </summary>
        public override TaskControl BackQuery(Task task)
        {
            TaskControl control = DoCreateControl(task);
            Task previous = DoGetPrevious(task);
            if (previous != null)
                control.NextItems.Add(DoCreateItem(previous.UnitCode, previous.UnitName, DoGetExecutor(previous)));
            return control;
        }

        /// <summary>
        /// Closes the task and opens the task that created it again, as a new task.
        /// </summary>
        public override void Back(Task task, TaskControl control)
        {
            Task previous = DoGetPrevious(task);
            if (previous == null)
                throw new WorkflowException("Task " + task.ID + " has no task to go back to.");
            DoClose(task, TaskStatus.Completed);
            DoOpenTask(task, previous.UnitCode, previous.UnitName, previous.Trigger, DoGetExecutor(previous));
            DoPublish("back", task);
        }

        /// <summary>
        /// The unit's other actors.
        /// </summary>
        public override TaskControl TransQuery(Task task)
        {
            TaskControl control = DoCreateControl(task);
            control.Actors.AddRange(DoGetUnit(task.UnitCode).Actors.FindAll(a => a.ID != task.ExecutorFullID));
            return control;
        }

        /// <summary>
        /// The signal names the unit to move to.
        /// </summary>
        public override TaskControl SignalQuery(Task task, string signal)
        {
            TaskControl control = DoCreateControl(task);
            control.NextItems.Add(DoCreateItem(DoGetSignalUnit(signal)));
            return control;
        }

        public override void Signal(Task task, string signal, TaskControl control)
        {
            ProcessUnit unit = DoGetSignalUnit(signal);
            DoClose(task, TaskStatus.Completed);
            DoOpenUnits(task, new List<ProcessUnit> { unit }, control);
            DoPublish("signal", task);
        }

        /// <summary>
        /// Aborts the tasks that the task's last move opened and runs the task again; refused when
        /// one of them was opened or closed.
        /// </summary>
        public override void Recover(Task task)
        {
            Task root = ProcessInstance.Task;
            List<Task> opened = root.Children.FindAll(t => t.PreviousID == task.ID && t.CreateTime >= task.FinishTime);
            if (root.Status != TaskStatus.Running || opened.Exists(t => t.Opened || t.Status != TaskStatus.Running))
                throw new WorkflowException("Task " + task.ID + " can not be recovered.");
            foreach (Task next in opened)
                DoSetStatus(next, TaskStatus.Aborted);
            base.Recover(task);
        }

        /// <summary>
        /// The task, or for a root all its running tasks, take unit name and trigger again from the
        /// definition.
        /// </summary>
        public override void Refresh(Task task)
        {
            List<Task> tasks = task.Parent == null ? task.Children.FindAll(t => t.Status == TaskStatus.Running) : new List<Task> { task };
            foreach (Task refreshed in tasks)
            {
                ProcessUnit unit = DoGetUnit(refreshed.UnitCode);
                if (unit == null)
                    continue;
                refreshed.UnitName = unit.Name;
                refreshed.Trigger = unit.Trigger;
            }
            DoPublish("refresh", task);
        }

        public TaskControl AbortProcessQuery()
        {
            return DoListTasks(TaskStatus.Running);
        }

        public void AbortProcess(TaskControl control)
        {
            DoSetFlowStatus(TaskStatus.Running, TaskStatus.Aborted, "abortProcess");
        }

        public TaskControl PauseProcessQuery()
        {
            return DoListTasks(TaskStatus.Running);
        }

        public void PauseProcess(TaskControl control)
        {
            DoSetFlowStatus(TaskStatus.Running, TaskStatus.Paused, "pauseProcess");
        }

        public TaskControl PlayProcessQuery()
        {
            return DoListTasks(TaskStatus.Paused);
        }

        public void PlayProcess(TaskControl control)
        {
            DoSetFlowStatus(TaskStatus.Paused, TaskStatus.Running, "playProcess");
        }

        /// <summary>
        /// A control for the flow, listing its tasks in that status.
        /// </summary>
        private TaskControl DoListTasks(TaskStatus status)
        {
            Task root = ProcessInstance.Task;
            TaskControl control = DoCreateControl(root);
            foreach (Task task in root.Children.FindAll(t => t.Status == status))
                control.NextItems.Add(DoCreateItem(task.UnitCode, task.UnitName, DoGetExecutor(task)));
            return control;
        }

        /// <summary>
        /// The root, and its tasks that were in the same status, go from one status to the other.
        /// </summary>
        private void DoSetFlowStatus(TaskStatus from, TaskStatus to, string eventName)
        {
            Task root = ProcessInstance.Task;
            if (root.Status != from)
                throw new WorkflowException("Flow " + root.ID + " is not " + from + ".");
            DoRecord(root);
            foreach (Task task in root.Children.FindAll(t => t.Status == from))
                DoSetStatus(task, to);
            DoSetStatus(root, to);
            DoPublish(eventName, root);
        }

        private void DoCheckProcess()
        {
            if (Process == null)
                throw new WorkflowException("The process is not deployed.");
        }

        private ProcessUnit DoGetUnit(string code)
        {
            return Process.Units.Find(u => u.Code == code);
        }

        private ProcessUnit DoGetSignalUnit(string signal)
        {
            ProcessUnit unit = DoGetUnit(signal);
            if (unit == null)
                throw new WorkflowException("Process " + Process.Code + " has no unit " + signal + ".");
            return unit;
        }

        private List<ProcessUnit> DoGetNextUnits(Task task)
        {
            return DoGetUnit(task.UnitCode).Next.ConvertAll(DoGetUnit);
        }

        private Task DoGetPrevious(Task task)
        {
            return ProcessInstance.Task.Children.Find(t => t.ID == task.PreviousID);
        }

        /// <summary>
        /// The unit's actors; a unit without any: Executor.
        /// </summary>
        private List<User> DoGetActors(ProcessUnit unit)
        {
            return unit.Actors.Count > 0 ? unit.Actors : new List<User> { Executor };
        }

        private TaskControlItem DoCreateItem(ProcessUnit unit)
        {
            return DoCreateItem(unit.Code, unit.Name, DoGetActors(unit).ToArray());
        }

        /// <summary>
        /// One task for each unit, for its first actor; where the control's next items name some of
        /// the units, only those, with the actors given there.
        /// </summary>
        private void DoOpenUnits(Task previous, List<ProcessUnit> units, TaskControl control)
        {
            List<TaskControlItem> items = control == null ? new List<TaskControlItem>() : control.NextItems.FindAll(i => units.Exists(u => u.Code == i.UnitCode));
            if (items.Count == 0)
                items = units.ConvertAll(DoCreateItem);
            foreach (TaskControlItem item in items)
            {
                ProcessUnit unit = DoGetUnit(item.UnitCode);
                DoOpenTask(previous, unit.Code, unit.Name, unit.Trigger, item.Actors.Count > 0 ? item.Actors[0] : DoGetActors(unit)[0]);
            }
        }

        private void DoOpenTask(Task previous, string unitCode, string unitName, string trigger, User actor)
        {
            Task root = ProcessInstance.Task;
            Task task = DoCreateTask(new UserTask(), actor);
            task.Type = TaskType.ProcessFlow;
            task.Parent = root;
            task.ParentID = root.ID;
            task.FlowID = root.ID;
            task.PreviousID = previous == null ? null : previous.ID;
            task.ProcessCode = root.ProcessCode;
            task.ProcessName = root.ProcessName;
            task.ProcessVersion = root.ProcessVersion;
            task.UnitCode = unitCode;
            task.UnitName = unitName;
            task.Trigger = trigger;
            task.Entity = root.Entity;
            task.Data = root.Data;
            task.Topics = root.Topics;
            root.Children.Add(task);
        }
    }
}
