/*
 * Builds the context a workflow call runs in and hands out the four services that are created with
 * it. The constructor copies the current request context's values into a new ManagedContext, then
 * merges the caller's dictionary, and stores the result in WorkflowContextManager.ManagedContext
 * before creating the services. Each service receives this instance through its WorkflowService
 * property.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using VALRELIO.Runtime.Common.Context;

using VALRELIO.Workflow.Common.Util;
using VALRELIO.Workflow.Common.Context;

using VALRELIO.Workflow.WorkflowEngines.Publisher;

using VALRELIO.Workflow.WorkflowEngines.Service;

using VALRELIO.Workflow.TaskEngines;

using VALRELIO.Workflow.TaskRepositoryEngines;

using VALRELIO.Workflow.ProcessRuntimeEngines;

using VALRELIO.Workflow.ProcessRepositoryEngines;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
	public class WorkflowService : IWorkflowService
	{
        private ITaskService _taskService;
        private ITaskRepositoryService _taskRepositoryService;
        private IProcessService _processService;
        private IProcessRepositoryService _processRepositoryService;

        private void DoCloneFromRequestContext(ManagedContext context)
        {
            RequestContext requestContext = DataContextManager.PeekRequestContext();

            // With no request context, the ManagedContext starts with no copied values, and this
            // case does not throw.
            if(requestContext == null) return;

            String[] names = requestContext.GetDataNames();
            // Values are copied by name into the managed context; the request context object
            // itself is not kept.
            for(int i = 0; i < names.Length; i++) context.Set(names[i], requestContext.GetValue(names[i]));
        }

        private ManagedContext DoCreateManagedContext(Dictionary<String, Object> callerContext)
        {
            ManagedContext context = new ManagedContext();

            DoCloneFromRequestContext(context);

            // The caller's data is merged after the request values, so MergeData decides what
            // happens to keys present in both; a null callerContext leaves only the request
            // values.
            if(callerContext != null) context.MergeData(callerContext);

            return context;
        }

		public WorkflowService(Dictionary<String, Object> context)
		{
			// Assigned before any service is created, so the new context is in place while the
			// services are constructed; each new WorkflowService replaces whatever ManagedContext
			// was set before.
			WorkflowContextManager.ManagedContext = DoCreateManagedContext(context);
			
            _taskService = new TaskService();
            _taskService.WorkflowService = this;
            
            _taskRepositoryService = new TaskRepositoryService();
            _taskRepositoryService.WorkflowService = this;

            _processService = new ProcessService();
            _processService.WorkflowService = this;

            _processRepositoryService = new ProcessRepositoryService();
            _processRepositoryService.WorkflowService = this;
		}


		public ITaskService GetTaskService()
		{
			return _taskService;
		}

		public ITaskRepositoryService GetTaskRepositoryService()
		{
			return _taskRepositoryService;
		}

		public IProcessService GetProcessService()
		{
			return _processService;
		}

		public IProcessRepositoryService GetProcessRepositoryService()
		{
			return _processRepositoryService;
		}
		
		private WorkflowContext _context = new WorkflowContext();
	}
    
}
