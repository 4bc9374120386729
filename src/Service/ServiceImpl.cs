/*
 * Serves as the base for the service classes. It owns a CommandExecutor created in the constructor
 * and holds the IWorkflowService that commands are given before they run.
 */
using VALRELIO.Workflow.WorkflowEngines.Commands;
using VALRELIO.Workflow.Common.Actions;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    public class ServiceImpl : IBaseService
    {
        protected ICommandExecutor _commandExecutor;
        IWorkflowService _workflowService;

        protected object DoExecuteCommand(Command command)
        {
            // The service is set on each command before execution. Commands depend on it, for
            // example SmartAdvanceCommand calls WorkFlowService.GetTaskService().
            command.WorkFlowService = _workflowService;
            _commandExecutor.Execute(command);

            // The command's Return value is passed back; ProcessService ignores it and reads Task
            // or TaskControl instead.
            return command.Return;
        }

        public ServiceImpl()
        {
            _commandExecutor = new CommandExecutor();
        }
        public IWorkflowService WorkflowService
        {
            get
            {
                return _workflowService;
            }
            set
            {
                _workflowService = value;
            }
        }
    }
}
