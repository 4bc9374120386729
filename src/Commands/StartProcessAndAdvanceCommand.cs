/*
 * Starts a new process and moves it one step. With no task in the context, the engine is a process
 * engine holding the deployed definition for ProcessCode and ProcessVersion. The control comes
 * from the process service's StartQuery. DoExecute starts the process, advances each user-task
 * child of the new flow task, and makes the flow the context Task so that Command saves it.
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
    public class StartProcessAndAdvanceCommand : DoCommand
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
            // The task argument is not used; the control depends only on the process code, version
            // and parameters.
            return WorkFlowService.GetProcessService().StartQuery(ProcessCode,ProcessVersion, Parameters);
        }

        /// <summary>
        /// This runs only when no task is in the context at first engine access. With a loaded
        /// task, Command builds the engine from that task instead.
        /// </summary>
        protected override ITaskRunTimeEngine DoCreateDefaultRunTimeEngine()
        {
            IProcessRunTimeEngine engine= ProcessRunTimeEngineFactory.CreateInstance();
            engine.Process = DoGetProcess(ProcessCode, ProcessVersion);
            return engine;
        }

        protected override void DoExecute()
        {
            ProcessRunTimeEngine.Start(TaskControl);
            // The flow task is read from the engine's process instance after Start.
            Task flow = ProcessRunTimeEngine.ProcessInstance.Task;
             
            //自动前进一步
            for (int i = flow.Children.Count - 1; i >= 0; i--)
            {
                // Children are walked from last to first, and only those marked UserTask are
                // advanced with the start control. With children [a, b(user), c(user)], c is
                // advanced first, then b.
                if(flow.Children[i].UserTask)
                   ProcessRunTimeEngine.Advance(flow.Children[i], TaskControl);
            }

            // Replacing Task makes the after-step run its follow-up on, and save, the flow task.
            Task = flow;
        }

        public IProcessRunTimeEngine ProcessRunTimeEngine
        {
            get
            {
                return (IProcessRunTimeEngine)TaskRunTimeEngine;
            }
        }

    }
}
