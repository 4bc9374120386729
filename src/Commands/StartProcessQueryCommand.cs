/*
 * Previews starting a process. With no task in the context, the engine is built from the deployed
 * definition of ProcessCode and ProcessVersion. StartProcessQuery returns the TaskControl, and
 * QueryCommand keeps it in the context with the default tips mode and saves nothing.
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
    /// 流程开始查询命令
    /// </summary>
    public class StartProcessQueryCommand : QueryCommand
    {

        /// <summary>
        /// ProcessCode and ProcessVersion must be set before the engine is first used, since they
        /// are read only when it is created.
        /// </summary>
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
            return "startProcessQuery";
        }

        protected override ITaskRunTimeEngine DoCreateDefaultRunTimeEngine()
        {
            // Called only when no task is in the context; a loaded task makes Command build the
            // engine from that task instead.
            IProcessRunTimeEngine engine = ProcessRunTimeEngineFactory.CreateInstance();
            engine.Process = DoGetProcess(ProcessCode, ProcessVersion);
            return engine;
        }

        protected override TaskControl DoInternalExecute()
        {
            // Takes no arguments, so the result depends on the process definition the engine was
            // given.
            return ProcessRunTimeEngine.StartProcessQuery();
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
