/*
 * Exposes process-level operations: start, abort, pause, play and refresh, plus query forms of
 * start, abort, pause and play. Each public method creates the matching command, fills in task ID,
 * control and parameters, and runs it through the inherited DoExecuteCommand. Parameters are
 * "key=value" strings. The Ex methods build them from named arguments, and the Real methods add
 * "real=true". Execute methods return command.Task after the run, and query methods return
 * command.TaskControl.
 */
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.Commands;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    public class ProcessService : ServiceImpl,IProcessService
    {

        /// <summary>
        /// Fills the command's TaskID, TaskControl and Parameters before running it, so the command
        /// can read them during execution. The task is read back afterwards.
        /// </summary>
        protected Task DoCommand(Command command, string taskID, TaskControl control, params string[] parameters) 
        {
            command.TaskID = taskID;
            command.TaskControl = control;
            command.Parameters = parameters;

            DoExecuteCommand(command);

            return command.Task;
        }

        /// <summary>
        /// No control is supplied. The command is expected to produce one, and it is read from
        /// command.TaskControl after the run.
        /// </summary>
        protected TaskControl QueryCommand(Command command, string taskID, params string[] parameters) 
        {
            command.TaskID = taskID;
            command.Parameters = parameters;

            DoExecuteCommand(command);

            return command.TaskControl;
        }

        /// <summary>
        /// Hands over a loaded task instead of only its ID. The task must not be null, because
        /// task.ID is read.
        /// </summary>
        protected TaskControl QueryCommandByTask(Command command, Task task, params string[] parameters)
        {
            command.Task = task;
            command.TaskID = task.ID;
            command.Parameters = parameters;

            DoExecuteCommand(command);

            return command.TaskControl;
        }

        #region Query Command
        public TaskControl StartQueryEx(string processCode, int version, string name, string data)
        {
            // With name "Order" and data "42", the parameters become "topics=Order" and "data=42".
            // A null argument concatenates to an empty value, such as "topics=".
            return StartQuery(processCode, version, "topics=" + name, "data=" + data);
        }

        public TaskControl StartQuery(string processCode,int version,params string[] parameters) 
        {
            StartProcessQueryCommand command = new StartProcessQueryCommand();
            command.ProcessCode = processCode;
            command.ProcessVersion = version;

            // The task ID is null because starting a process has no task yet; the process is
            // identified by code and version.
            return QueryCommand(command, null, parameters);
        }

        public TaskControl AbortQueryEx(string taskID, string remark, string result)
        {
            // Remark and result are passed on as "remark=" and "result=" parameters.
            return AbortQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl AbortQuery(string taskID, params string[] parameters) 
        {
            AbortProcessQueryCommand command = new AbortProcessQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }

        /// <summary>
        /// This overload works on a task already in hand, through QueryCommandByTask.
        /// </summary>
        public TaskControl AbortQuery(Task task, params string[] parameters)
        {
            AbortProcessQueryCommand command = new AbortProcessQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }

        public TaskControl PauseQueryEx(string taskID, string remark, string result)
        {
            return PauseQuery(taskID, "remark=" + remark, "result=" + result);
        }


        public TaskControl PauseQuery(string taskID, params string[] parameters)
        {
            PauseProcessQueryCommand command = new PauseProcessQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }

        public TaskControl PauseQuery(Task task, params string[] parameters)
        {
            PauseProcessQueryCommand command = new PauseProcessQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }


        public TaskControl PlayQueryEx(string taskID, string remark, string result)
        {
            return PlayQuery(taskID, "remark=" + remark, "result=" + result);
        }

        public TaskControl PlayQuery(string taskID, params string[] parameters)
        {
            PlayProcessQueryCommand command = new PlayProcessQueryCommand();

            return QueryCommand(command, taskID, parameters);
        }

        public TaskControl PlayQuery(Task task, params string[] parameters)
        {
            PlayProcessQueryCommand command = new PlayProcessQueryCommand();

            return QueryCommandByTask(command, task, parameters);
        }
        #endregion Query Command

        #region Execute Command
        public Task StartEx(string processCode, int version, string name, string data, TaskControl control)
        {
            // Uses the same parameter shape as StartQueryEx, so a query and the start it precedes
            // see identical parameters.
            return Start(processCode, version, control, "topics=" + name, "data=" + data);
        }
        public Task Start(string processCode, int version, TaskControl control, params string[] parameters)
        {
            StartProcessCommand command = new StartProcessCommand();
            command.ProcessCode = processCode;
            command.ProcessVersion = version;

            return DoCommand(command, null, control, parameters);
        }
        public Task StartAndAdvance(string processCode, int version, TaskControl control, string name, string data)
        {
            // Uses a dedicated start-and-advance command, with topics and data passed directly
            // rather than through StartEx.
            StartProcessAndAdvanceCommand command = new StartProcessAndAdvanceCommand();
            command.ProcessCode = processCode;
            command.ProcessVersion = version;

            return DoCommand(command, null, control, "topics=" + name, "data=" + data);
        }

        //真正终止
        public Task RealAbortEx(string taskID, string remark, string result, TaskControl control)
        {
            // Differs from AbortEx only by the extra "real=true" parameter; RealPauseEx and
            // RealPlayEx follow the same pattern.
            return Abort(taskID, control, "remark=" + remark, "result=" + result, "real=true");
        }
        public Task AbortEx(string taskID, string remark, string result, TaskControl control)
        {
            return Abort(taskID, control, "remark=" + remark, "result=" + result);
        }

        public Task Abort(string taskID,TaskControl control, params string[] parameters) 
        {
            AbortProcessCommand command = new AbortProcessCommand();

            // Whatever parameters the caller gives are passed through untouched.
            return DoCommand(command, taskID, control, parameters);
        }


        //真正暂停
        public Task RealPauseEx(string taskID, string remark, string result, TaskControl control)
        {
            return Pause(taskID, control, "remark=" + remark, "result=" + result, "real=true");
        }

        public Task PauseEx(string taskID, string remark, string result, TaskControl control)
        {
            return Pause(taskID, control, "remark=" + remark, "result=" + result);
        }

        public Task Pause(string taskID, TaskControl control, params string[] parameters) 
        {
            PauseProcessCommand command = new PauseProcessCommand();

            return DoCommand(command, taskID, control, parameters);
        }

        //真正启动
        public Task RealPlayEx(string taskID, string remark, string result, TaskControl control)
        {
            return Play(taskID, control, "remark=" + remark, "result=" + result, "real=true");
        }
        public Task PlayEx(string taskID, string remark, string result, TaskControl control)
        {
            return Play(taskID, control, "remark=" + remark, "result=" + result);
        }
        public Task Play(string taskID, TaskControl control, params string[] parameters) 
        {
            PlayProcessCommand command = new PlayProcessCommand();

            return DoCommand(command, taskID, control, parameters);
        }

        public Task Refresh(string taskID, TaskControl control, params string[] parameters)
        {
            // Refresh has no query or Ex form here and takes raw parameters only.
            RefreshProcessCommand command = new RefreshProcessCommand();

            return DoCommand(command, taskID, control, parameters);
        }
        #endregion Execute Command
    }
}
