/*
 * Static helpers that build a new WorkflowService on every call, from one of three context
 * sources: an empty dictionary, ServiceUtils.GetContxt, or ServiceUtils.GetContxt2 with fid and
 * fname.
 */
using System;
using System.Collections.Generic;

using VALRELIO.Workflow.Common.Util;

using VALRELIO.Workflow.WorkflowEngines.Service;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    public class WorkflowServiceFactory 
    {
        public static IWorkflowService GetWorkflowService(bool emptyContext = false)
        {
            Dictionary<String, Object> context = null;
            // Setting emptyContext to true skips ServiceUtils entirely; the service still picks up
            // request context values in its constructor.
            if(emptyContext) context = new Dictionary<string,object>();
            else context = ServiceUtils.GetContxt();

            return  GetWorkflowService(context);
        }

        public static IWorkflowService GetWorkflowService(Dictionary<String, Object> context)
        {
            return new WorkflowService(context);
        }


        public static IWorkflowService GetWorkflowService(String fid,String fname)
        {
            return GetWorkflowService(ServiceUtils.GetContxt2(fid,fname));
        }
    }
    
}
