/*
 * Base of the task and process commands, keeping its state in the action context under "taskID",
 * "task", "taskControl" and "taskRunTimeEngine". Before execution it loads the task by ID and
 * copies key=value parameters into the context. After execution it runs an optional "nextAction"
 * follow-up and saves the task. The runtime engine is built lazily on first access, as a process
 * engine with definition and instance for process-flow tasks, and its executor comes from the
 * context user or else from the task's creator. Subclasses supply the name and the DoExecute step.
 */
using System;
using System.Linq;
using System.Text;
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Common.Context;
using VALRELIO.Workflow.Common.Rule;
using VALRELIO.Workflow.ProcessRepositoryEngines;
using VALRELIO.Workflow.ProcessRuntimeEngines;
using VALRELIO.Workflow.TaskEngines;
using VALRELIO.Workflow.Common.Messages;
using VALRELIO.Runtime.Biz;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.ProcessDataBaseProvider;
using VALRELIO.Workflow.TaskRepositoryEngines;
using VALRELIO.Workflow.Messages;
using VALRELIO.Workflow.WorkflowEngines.Service;
using VALRELIO.Workflow.ProcessRunTimeEngines;
using VALRELIO.Workflow.Outs.OrganService;
using VALRELIO.Workflow.Orgs.Services;
using VALRELIO.Workflow.ProcessInstances.Services;
using VALRELIO.Workflow.Orgs.Queries;
using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.Scripts.Services;
using VALRELIO.Workflow.ProcessInstances;
using VALRELIO.Workflow.Common;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 任务命令抽象类：open abort
    /// </summary>
    public abstract class Command : ActionImpl, ICommand
    {

        /// <summary>
        /// Set from outside through WorkFlowService. Loading, saving, process lookup and the
        /// follow-up call all go through it, so it must be set before execution.
        /// </summary>
        private IWorkflowService _workflowService;

        /// <summary>
        /// Raw command arguments. Entries of the form key=value are copied into the context, and
        /// the whole array is also handed to the service queries and to any follow-up action.
        /// </summary>
        string[] _parameters;
        /// <summary>
        /// 参数
        /// </summary>
        public string[] Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }


        protected virtual Task DoLoadTask(string taskID)
        {
            return WorkFlowService.GetTaskRepositoryService().LoadTask(taskID, true);
        }

        protected void DoLoadTaskIfMissing()
        {
            // TaskID reads "" when no ID is set, so nothing is loaded in that case. A task already
            // in the context is not reloaded, which lets a caller pass a task in directly.
            if (TaskID != ""&&Task==null)
                Task = DoLoadTask(TaskID);
        }

        protected virtual void DoSaveTask(Task task)
        {
            WorkFlowService.GetTaskRepositoryService().SaveTask(task, true);
        }


        /// <summary>
        /// deployed chooses between the repository's deployed definition and its stored one. The
        /// start commands use the default true, while an engine for an existing process-flow task
        /// asks for false.
        /// </summary>
        protected Process.Process DoGetProcess(string processCode, int processVersion,bool deployed=true)
        {
            if (deployed)
                return WorkFlowService.GetProcessRepositoryService().GetDeployProcess(processCode, processVersion);
            else
                return WorkFlowService.GetProcessRepositoryService().GetProcess(processCode, processVersion);
        }

        protected virtual ITaskRunTimeEngine  DoCreateDefaultRunTimeEngine()
        {
            return TaskRunTimeEngineFactory.CreateInstance();
        }

        protected virtual ITaskRunTimeEngine DoCreateRunTimeEngineByTask(Task task)
        {
            // A process-flow task gets a process engine holding the stored, not deployed,
            // definition of its code and version, with the instance filled from the task. Any
            // other task type gets a plain task engine.
            if (Task.Type == TaskType.ProcessFlow)
            {
                IProcessRunTimeEngine engine = ProcessRunTimeEngineFactory.CreateInstance();
                engine.Process = DoGetProcess(task.ProcessCode, task.ProcessVersion,false);
                engine.ProcessInstance.LoadFromTask(task);
                return engine;
            }
            else
            {
                return TaskRunTimeEngineFactory.CreateInstance();
            }
        }

        private void DoDefaultExecutor(ITaskRunTimeEngine engine)
        {
            // Fallback executor: the task's creator ID and name. With no task, the executor is
            // left as the context gave it.
            if (Task == null)
                return;
            engine.Executor.ID = Task.CreatorFullID;
            engine.Executor.Name = Task.CreatorFullName;
        }

        protected ITaskRunTimeEngine DoCreateRunTimeEngine()
        {
            ITaskRunTimeEngine engine;
            if (Task == null)
                engine = DoCreateDefaultRunTimeEngine();
            else
                engine = DoCreateRunTimeEngineByTask(Task);
            // The executor is first taken from the context's "userFID" and "userFName". If the ID
            // is empty or equals the name, the task creator is used instead. For example, ID "u1"
            // with name "u1" falls back to the creator, while ID "u1" with name "User One" is
            // kept.
            engine.Executor.ID = WorkflowContextManager.ManagedContext.GetT<string>("userFID", false);
            engine.Executor.Name = WorkflowContextManager.ManagedContext.GetT<string>("userFName", false);
            if (string.IsNullOrEmpty(engine.Executor.ID))
                DoDefaultExecutor(engine);
            else if (engine.Executor.ID.Equals(engine.Executor.Name))
                DoDefaultExecutor(engine);
            
            return engine;

        }

        /// <summary>
        /// Whether DoAfterExecute runs any follow-up action and saves the task; query commands turn
        /// this off.
        /// </summary>
        protected bool _save = true;
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskID
        {
            // Reads "" when no "taskID" is set, which DoLoadTaskIfMissing treats as no ID.
            get { return Context.GetString("taskID", "", true); }
            set { Context.Set("taskID", value); }
        }

        public Task Task
        {
            get { return Context.TryGetT<Task>("task"); }
            set
            {
                // The task is stored under both "currentTask" and "task", while the getter reads
                // only "task", so setting Task keeps both keys in step.
                Context.Set("currentTask", value);
                Context.Set("task", value);
            }
        }

        public TaskControl TaskControl
        {
            get { return Context.TryGetT<TaskControl>("taskControl"); }
            set { Context.Set("taskControl", value); }
        }

        public ITaskRunTimeEngine TaskRunTimeEngine
        {
            get
            {
                // Built once per context: the first access creates the engine for whatever task is
                // then in the context and caches it, so a later change to Task does not rebuild
                // it. Touching this before a task is loaded yields the default engine.
                ITaskRunTimeEngine engine = Context.TryGetT<ITaskRunTimeEngine>("taskRunTimeEngine");
                if (engine == null)
                {
                    engine = DoCreateRunTimeEngine();
                    Context.Set("taskRunTimeEngine", engine);
                    return engine;
                }
                else
                    return engine;
            }
        }

        public IWorkflowService WorkFlowService
        {
            get { return _workflowService; }
            set { _workflowService = value; }
        }

        public bool Real
        {
            get
            {
                // Real has two sources: an exact "real=true" entry in Parameters, or a "real"
                // context value equal to "true", compared case-sensitively. For example,
                // "real=True" fails the first test, and once copied it sets context "real" to
                // "True", which still fails the second.
                if(Parameters != null && Parameters.Contains("real=true"))
                    return true;
                string real = Context.GetString("real");
                if (string.IsNullOrEmpty(real))
                    return false;
                else
                    return real.Equals("true");
            }
        }

        /// <summary>
        /// Copies "key=value" parameters into the context. Entries that are empty or have no '='
        /// are skipped. The value is all after the first '=', so "a=b=c" sets a to "b=c".
        /// </summary>
        protected virtual void DoAddParameterToContext()
        {
            // Each entry overwrites any context value with the same key, so a later duplicate
            // wins: "a=1" then "a=2" leaves a as "2".
            if (_parameters == null)
                return;
            for (int i = 0; i < _parameters.Length; i++)
            {
                string parameter = _parameters[i];
                if (string.IsNullOrEmpty(parameter))
                    continue;
                string[] keyValueArray = parameter.Split(new char[] { '=' }, 2);
                if (keyValueArray.Length < 2)
                    continue;
                Context.Set(keyValueArray[0], keyValueArray[1]);
            }

        }

        protected override void DoBeforeExecute()
        {

            // The task is loaded from TaskID before the parameters are copied, so a "taskID="
            // parameter does not choose the task loaded here.
            DoLoadTaskIfMissing();
            DoAddParameterToContext();
            base.DoBeforeExecute();
        }

        protected void DoNextCommand()
        {
            // The name is read from the context, for example one copied from a "nextAction=name"
            // parameter. An empty or missing value means no follow-up.
            string next = Context.TryGetT<string>("nextAction");
            if (string.IsNullOrEmpty(next))
                return;
            // The follow-up gets the parameters without "nextAction", so it does not start itself again.
            WorkFlowService.GetTaskService().SmartAdvance(next, Task, null, Parameters.Where(p => p == null || !p.StartsWith("nextAction=")).ToArray());
        }

        /// <summary>
        /// Any follow-up action named by "nextAction" runs once, before the base after-step and
        /// before the save, so the saved task includes its changes; a query runs none.
        /// </summary>
        protected override void DoAfterExecute()
        {
            if (_save)
                DoNextCommand();
            base.DoAfterExecute();
            // This saves the context Task as it is after DoExecute. Start commands replace Task
            // there, so the new task is the one saved.
            if (_save)
                DoSaveTask(Task);
        }

        protected TaskControl DoCreateDefaultTaskControl()
        {
            // Builds a control from the context Task alone, with no service query. The Real
            // branches of the abort, pause and play commands use it, and it dereferences Task, so
            // Task must not be null.
            TaskControl taskControl = new TaskControl();
            taskControl.Type = Task.Type;
            taskControl.Kind = Task.Kind;
            taskControl.ProcessCode = Task.ProcessCode;
            taskControl.ProcessName = Task.ProcessName;
            taskControl.ProcessVersion = Task.ProcessVersion;
            taskControl.UnitCode = Task.UnitCode;
            taskControl.UnitName = Task.UnitName;
            return taskControl;

        }
    }
}
