/*
 * Starts a new process instance without advancing it. The engine built when no task is present
 * holds the deployed definition for ProcessCode and ProcessVersion. DoCommand gets the start
 * control from the process service's StartQuery. DoExecute starts the process and makes the
 * instance's task the context Task, which Command then saves after any follow-up action.
 */
using VALRELIO.Workflow.Common.Actions;
using VALRELIO.Workflow.Common.Context;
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
using VALRELIO.Workflow.Common;

namespace VALRELIO.Workflow.WorkflowEngines.Commands
{
    /// <summary>
    /// 开始命令
    /// </summary>
    public class StartProcessCommand : DoCommand 
    {

        string _processCode;
        public string ProcessCode
        {
            get { return _processCode; }
            set { _processCode = value; }
        }

        int _processVersion;
        public int ProcessVersion
        {
            get { return _processVersion; }
            set { _processVersion = value; }
        }


        protected override string DoGetName()
        {
            return "startProcess";
        }

        protected override TaskControl DoGetTaskControl(Task task)
        {
            // StartQuery is keyed by code, version and parameters rather than by the task
            // argument, so it works with no task loaded.
            return WorkFlowService.GetProcessService().StartQuery(ProcessCode, ProcessVersion, Parameters);
        }

        /// <summary>
        /// With no task loaded, this engine is built from the deployed definition of ProcessCode and
        /// ProcessVersion.
        /// </summary>
        protected override ITaskRunTimeEngine DoCreateDefaultRunTimeEngine()
        {
            IProcessRunTimeEngine engine = ProcessRunTimeEngineFactory.CreateInstance();
            engine.Process = DoGetProcess(ProcessCode, ProcessVersion);
            return engine;
        }

        protected override void DoExecute()
        {
            // This calls StartProcess, whereas the advance variant calls Start. The new task is
            // read from the instance afterwards.
            ProcessRunTimeEngine.StartProcess(TaskControl);
            // Setting Task stores the new flow under "task" and "currentTask", so the follow-up
            // and save in the after-step act on it.
            Task = ProcessRunTimeEngine.ProcessInstance.Task;
        }

        public IProcessRunTimeEngine ProcessRunTimeEngine
        {
            get
            {
                // The cast holds when the engine came from DoCreateDefaultRunTimeEngine above, or
                // from a process-flow task already in the context.
                return (IProcessRunTimeEngine)TaskRunTimeEngine;
            }
        }

    }
}
