/*
 * Turns each task operation into a command object: the public methods create the matching command
 * and hand it to one of four helpers. The helpers fill in the task ID or Task, the TaskControl and
 * the string parameters, run the command through the inherited DoExecuteCommand, and then read the
 * outcome back from that same command. Query methods return command.TaskControl, and action
 * methods return command.Task. The Ex variants pack a remark and a result into "remark=" and
 * "result=" parameters before delegating. A fresh command is built on every call, so no command
 * state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALRELIO.Workflow.Common.Util;
using VALRELIO.Workflow.Common.Context;

using VALRELIO.Workflow.Orgs;

using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.Tasks.Entity;
using VALRELIO.Workflow.Tasks.Model;

using VALRELIO.Workflow.TaskEngines;

using VALRELIO.Workflow.TaskRepositoryEngines;
using VALRELIO.Workflow.TaskRepositoryEngines.Entity;
using VALRELIO.Workflow.TaskRepositoryEngines.Model;

using VALRELIO.Workflow.ProcessInstances;
using VALRELIO.Workflow.ProcessInstances.Entity;
using VALRELIO.Workflow.ProcessInstances.Model;

using VALRELIO.Workflow.ProcessRepositoryEngines;
using VALRELIO.Workflow.ProcessRepositoryEngines.Entity;
using VALRELIO.Workflow.ProcessRepositoryEngines.Model;

using VALRELIO.Workflow.ProcessRuntimeEngines;

using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Process.Entity;
using VALRELIO.Workflow.Process.Model;

using VALRELIO.Workflow.WorkflowEngines;
using VALRELIO.Workflow.WorkflowEngines.Commands;
using VALRELIO.Workflow.WorkflowEngines.Publisher;
using VALRELIO.Workflow.WorkflowEngines.Subscribers;

using VALRELIO.Workflow.Scripts;


namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// Each operation (Signal, SmartAdvance, Advance, Back, Abort, Trans, Change, Hurry) comes as a
    /// Query that returns a TaskControl and an action that takes a TaskControl and returns a Task.
    /// Every Query also has an overload taking a Task object instead of an ID, while among the
    /// actions only SmartAdvance has one.
    /// </summary>
    public class TaskService : ServiceImpl, ITaskService
    {
        public TaskService()
        {
        }

        /// <summary>
        /// Shared path for actions addressed by ID: the command gets the ID, the control and the
        /// parameters, and the Task it carries after DoExecuteCommand is returned. command.Task is
        /// not assigned here, so TaskID is the only task reference set. Start passes a null ID, and
        /// Open, Finish, Timeout, Recover and Refresh pass a null control and no parameters, which
        /// params turns into an empty array.
        /// </summary>
        protected Task DoCommand(Command command, String taskID, TaskControl control, params String[] parameters)
        {
            command.TaskID = taskID;
            command.TaskControl = control;
            command.Parameters = parameters;

            DoExecuteCommand(command);

            return command.Task;
        }

        /// <summary>
        /// Same as DoCommand but for a Task already in hand: both Task and TaskID are set from it,
        /// so a null task throws a NullReferenceException at task.ID before any command runs. The
        /// result is read back from command.Task after execution rather than returned from the
        /// argument.
        /// </summary>
        protected Task DoCommandByTask(Command command, Task task, TaskControl control, params String[] parameters)
        {
            command.Task = task;
            command.TaskID = task.ID;
            command.TaskControl = control;
            command.Parameters = parameters;

            DoExecuteCommand(command);

            return command.Task;
        }

        /// <summary>
        /// Query path: no TaskControl is assigned before execution, so the result is whatever
        /// TaskControl the command holds once DoExecuteCommand has run. It has the same type as the
        /// control argument the action methods take.
        /// </summary>
        protected TaskControl QueryCommand(Command command, String taskID, params String[] parameters)
        {
            command.TaskID = taskID;
            command.Parameters = parameters;

            DoExecuteCommand(command);

            return command.TaskControl;
        }

        /// <summary>
        /// Query path for a Task object; as in DoCommandByTask, task.ID is read here, so a null
        /// task throws before execution.
        /// </summary>
        protected TaskControl QueryCommandByTask(Command command, Task task, params String[] parameters)
        {
            command.Task = task;
            command.TaskID = task.ID;
            command.Parameters = parameters;

            DoExecuteCommand(command);

            return command.TaskControl;
        }

        /// <summary>
        /// The signal name travels on the command's Signal property, separate from the free-form
        /// parameters.
        /// </summary>
        public TaskControl SignalQuery(String taskID, String signal, params String[] parameters)
        {
            SignalQueryCommand command = new SignalQueryCommand();
            command.Signal = signal;

            return QueryCommand(command, taskID, parameters);
        }

        public TaskControl SignalQuery(Task task, String signal, params String[] parameters)
        {
            SignalQueryCommand command = new SignalQueryCommand();
            command.Signal = signal;

            return QueryCommandByTask(command, task, parameters);
        }

        /// <summary>
        /// Signal has only an ID-based action form; code holding a Task object must pass its ID
        /// here.
        /// </summary>
        public Task Signal(String taskID, String signal, TaskControl control, params String[] parameters)
        {
            SignalCommand command = new SignalCommand();
            command.Signal = signal;

            return DoCommand(command, taskID, control, parameters);
        }

        /// <summary>
        /// Worked example: remark "ok" and result "pass" become the parameters "remark=ok" and
        /// "result=pass"; a null remark yields just "remark=" because string concatenation treats
        /// null as empty. Every other Ex method builds the same two parameters in the same order.
        /// </summary>
        public TaskControl SmartAdvanceQueryEx(String taskID, String remark, String result)
        {
            return SmartAdvanceQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl SmartAdvanceQuery(String taskID, params String[] parameters)
        {
            SmartAdvanceQueryCommand command = new SmartAdvanceQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }

        public TaskControl SmartAdvanceQuery(Task task, params String[] parameters)
        {
            SmartAdvanceQueryCommand command = new SmartAdvanceQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }

        public Task SmartAdvanceEx(String taskID, String remark, String result, TaskControl control)
        {
            return SmartAdvance(taskID, control, "remark=" + remark, "result=" + result);
        }

        /// <summary>
        /// The ID-based SmartAdvance passes parameters through unchanged; only the Task-based
        /// overload below adds a realTrigger parameter.
        /// </summary>
        public Task SmartAdvance(String taskID, TaskControl control, params String[] parameters)
        {
            SmartAdvanceCommand command = new SmartAdvanceCommand();

            return DoCommand(command, taskID, control, parameters);
        }

        /// <summary>
        /// realTrigger is appended as a last "realTrigger=" parameter after the caller's ones, so the
        /// command sees the caller's parameters first. A null parameters array makes AddRange
        /// throw.
        /// </summary>
        public Task SmartAdvance(String realTrigger, Task task, TaskControl control, params String[] parameters)
        {
            SmartAdvanceCommand command = new SmartAdvanceCommand();

            List<String> list = new List<string>();
            list.AddRange(parameters);
            list.Add("realTrigger=" + realTrigger); //添加真实做推进真实来源参数

            // The caller's parameters keep their original positions, so with two caller parameters
            // the realTrigger entry sits at index 2.
            return DoCommandByTask(command, task, control, list.ToArray());
        }
        
        public TaskControl AdvanceQueryEx(String taskID, String remark, String result)
        {
            return AdvanceQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl AdvanceQuery(String taskID, params String[] parameters)
        {
            AdvanceQueryCommand command = new AdvanceQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }

        public TaskControl AdvanceQuery(Task task, params String[] parameters)
        {
            AdvanceQueryCommand command = new AdvanceQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }

        public Task AdvanceEx(String taskID, String remark, String result, TaskControl control)
        {
            return Advance(taskID, control, "remark=" + remark, "result=" + result);
        }

        public Task Advance(String taskID, TaskControl control, params String[] parameters)
        {
            AdvanceCommand command = new AdvanceCommand();

            return DoCommand(command, taskID, control, parameters);
        }

        public TaskControl BackQueryEx(String taskID, String remark, String result)
        {
            return BackQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl BackQuery(String taskID, params String[] parameters)
        {
            BackQueryCommand command = new BackQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }

        public TaskControl BackQuery(Task task, params String[] parameters)
        {
            BackQueryCommand command = new BackQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }

        public Task BackEx(String taskID, String remark, String result, TaskControl control)
        {
            return Back(taskID, control, "remark=" + remark, "result=" + result);
        }

        public Task Back(String taskID, TaskControl control, params String[] parameters)
        {
            BackCommand command = new BackCommand();

            return DoCommand(command, taskID, control, parameters);
        }

        public TaskControl AbortQueryEx(String taskID, String remark, String result)
        {
            return AbortQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl AbortQuery(String taskID, params String[] parameters)
        {
             AbortQueryCommand command = new AbortQueryCommand();

             return QueryCommand(command, taskID, parameters);
        }

        public TaskControl AbortQuery(Task task, params String[] parameters)
        {
             AbortQueryCommand command = new AbortQueryCommand();

             return QueryCommandByTask(command, task, parameters);
        }

        /// <summary>
        /// Differs from AbortEx only by a third parameter, "real=true", placed after remark and
        /// result; both variants reach the AbortCommand through the same Abort method.
        /// </summary>
        public Task RealAbortEx(String taskID, String remark, String result, TaskControl control)
        {
            return Abort(taskID, control, "remark=" + remark, "result=" + result, "real=true");
        }

        public Task AbortEx(String taskID, String remark, String result, TaskControl control)
        {
            return Abort(taskID, control, "remark=" + remark, "result=" + result);
        }

        public Task Abort(String taskID, TaskControl control, params String[] parameters)
        {
             AbortCommand command = new AbortCommand();

             return DoCommand(command, taskID, control, parameters);
        }

        public TaskControl TransQueryEx(String taskID, String remark, String result)
        {
            return TransQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl TransQuery(String taskID, params String[] parameters)
        {
             TransQueryCommand command = new TransQueryCommand();

             return QueryCommand(command, taskID, parameters);
        }

        public TaskControl TransQuery(Task task, params String[] parameters)
        {
             TransQueryCommand command = new TransQueryCommand();

             return QueryCommandByTask(command, task, parameters);
        }

        public Task TransEx(String taskID, String remark, String result, TaskControl control)
        {
            return Trans(taskID, control, "remark=" + remark, "result=" + result);
        }
        /// <summary>
        /// Trans follows the same ID, control and parameters path as Advance, differing only in the
        /// command type.
        /// </summary>
        public Task Trans(String taskID, TaskControl control, params String[] parameters)
        {
             TransCommand command = new TransCommand();

             return DoCommand(command, taskID, control, parameters);
        }

        /// <summary>
        /// Start supplies no task ID, so the TaskControl is the only input, and the Task returned
        /// is whatever the StartTaskCommand leaves on the command.
        /// </summary>
        public Task Start(TaskControl control)
        {
             StartTaskCommand command = new StartTaskCommand();

             return DoCommand(command, null, control);
        }

        /// <summary>
        /// Open, Finish, Timeout, Recover and Refresh share one shape: only the ID is supplied,
        /// with a null control and an empty parameter array.
        /// </summary>
        public Task Open(String taskID)
        {
             OpenCommand command = new OpenCommand();

             return DoCommand(command, taskID, null);
        }

        public Task Finish(String taskID)
        {
             FinishCommand command = new FinishCommand();

             return DoCommand(command, taskID, null);
        }

        public Task Timeout(String taskID)
        {
             TimeoutCommand command = new TimeoutCommand();

             return DoCommand(command, taskID, null);
        }

        public Task Recover(String taskID)
        {
             RecoverCommand command = new RecoverCommand();

             return DoCommand(command, taskID, null);
        }

        public TaskControl ChangeQueryEx(String taskID, String remark, String result)
        {
            return ChangeQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl ChangeQuery(String taskID, params String[] parameters)
        {
            ChangeQueryCommand command = new ChangeQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }

        public TaskControl ChangeQuery(Task task, params String[] parameters)
        {
            ChangeQueryCommand command = new ChangeQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }

        public Task ChangeEx(String taskID, String remark, String result, TaskControl control)
        {
            return Change(taskID, control, "remark=" + remark, "result=" + result);
        }

        public Task Change(String taskID, TaskControl control, params String[] parameters)
        {
             ChangeCommand command = new ChangeCommand();

             return DoCommand(command, taskID, control, parameters);
        }

        public TaskControl HurryQueryEx(String taskID, String remark, String result)
        {
            return HurryQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl HurryQuery(String taskID, params String[] parameters)
        {
            HurryQueryCommand command = new HurryQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }
        public TaskControl HurryQuery(Task task, params String[] parameters)
        {
            HurryQueryCommand command = new HurryQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }
        public Task HurryEx(String taskID, String remark, String result, TaskControl control)
        {
            return Hurry(taskID, control, "remark=" + remark, "result=" + result);
        }
        public Task Hurry(String taskID, TaskControl control, params String[] parameters)
        {
            HurryCommand command = new HurryCommand();

            return DoCommand(command, taskID, control, parameters);
        }
        /// <summary>
        /// As with the other ID-only commands, the returned Task is read from command.Task after
        /// execution.
        /// </summary>
        public Task Refresh(String taskID)
        {
            RefreshCommand command = new RefreshCommand();

            return DoCommand(command, taskID, null);
        }
    }
}
