/*
 * Provides static helpers around the workflow services. Two methods build a user context
 * dictionary, either from OrgUtils or from given values, keyed by "userFID" and "userFName". The
 * shortcut methods each obtain a service from WorkflowServiceFactory.GetWorkflowService(false) and
 * call a single process or task operation with a null control.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Orgs;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.Common.Context;
using VALRELIO.Workflow.Orgs.Impls;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    public static class ServiceUtils
    {
        /// <summary>
        /// Reads both keys from the user context. A missing key throws KeyNotFoundException, and a
        /// non-string value fails the cast.
        /// </summary>
        public static void GetUserInfo(out string fid,out string fname)
        {
            Dictionary<string, object> context = GetContxt();
            fid = (string)context["userFID"];
            fname = (string)context["userFName"];
        }


        public static Dictionary<string, object> GetContxt()
        {
            // Each call builds a new dictionary that OrgUtils fills in, so callers may change it
            // freely.
            Dictionary<string, object> context = new Dictionary<string, object>();
            OrgUtils.GetUserContext(context);

            return context;
        }

        public static Dictionary<string, object> GetContxt2(string fid, string fname)
        {
            // Produces the same two keys that GetUserInfo reads, built from the given values
            // instead of the current user.
            return new Dictionary<string, object>(){
                {"userFID", fid},
                {"userFName", fname}
            };
        }
        #region 常用方法
        public static void StartProcess(string processCode, int processVersion, string name, string data)
        {
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService(false);
            service.GetProcessService().StartEx(processCode,processVersion,name,data,null);
        }
        public static void StartProcessAndAdvance(string processCode, int processVersion, string name, string data)
        {
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService(false);
            // Starts the process with a null control, then walks the started task's children.
            Task task = service.GetProcessService().StartEx(processCode, processVersion, name, data, null);
            // Only children flagged UserTask are advanced, each with empty remark and result.
            // Other children are left alone.
            for(int i = 0;i<task.Children.Count;i++)
                if(task.Children[i].UserTask)
                    ServiceUtils.Advance(task.Children[i].ID,"", "");
        }

        public static void AbortProcess(string processInstanceID)
        {
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService(false);
            // Aborts with a null control and no extra parameters, so it takes the non-"real" abort
            // path.
            service.GetProcessService().Abort(processInstanceID, null);
        }

        public static void Advance(string taskID, string remark, string result)
        {
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService(false);
            // Advance, Abort and Back all pass remark and result through the task service's Ex
            // methods with a null control.
            service.GetTaskService().AdvanceEx(taskID, remark, result, null);
        }

        public static void Abort(string taskID, string remark, string result)
        {
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService(false);
            service.GetTaskService().AbortEx(taskID, remark, result, null);
        }

        public static void Finish(string taskID, string remark, string result)
        {
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService(false);
            service.GetTaskService().Finish(taskID);
        }


        public static void Back(string taskID, string remark, string result)
        {
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService(false);
            service.GetTaskService().BackEx(taskID, remark, result, null);
        }
        #endregion
    }
}
