/*
 * Sets up a fresh database and a request for user u1, releases and deploys a two-unit expense
 * process, then starts a flow and advances its running task until the flow stops running. Print
 * reloads the flow from the repository after each step, so the output shows the stored state
 * rather than the objects the calls return.
 */
using System;
using System.IO;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Runtime.Core;
using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.Orgs;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines;
using VALRELIO.Workflow.WorkflowEngines.Service;

namespace Example
{
    /// <summary>
    /// Does the runtime host's part (the stand-in in stubs/VALRELIO.Runtime), then uses the library
    /// as a caller: a definition is released and deployed, and a flow runs to its end.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The host: a database of the example's own, the start hook, a request for a user.
            string database = Path.Combine(AppContext.BaseDirectory, "example.db");
            // Deleting the file makes each run start with no released processes, so the definition
            // released below is the first of its code.
            File.Delete(database);
            WorkflowConfig.Instance().ConnectionString = "Data Source=" + database;
            new StartupListener().OnStart(new RuntimeEventArgs());
            RequestContext request = new RequestContext();
            // OrgUtils.GetUserContext reads userFID and userFName from the request begun here.
            request.SetValue("userFID", "u1");
            request.SetValue("userFName", "Ann");
            DataContextManager.BeginRequest(request);

            // The caller.
            Process process = new Process { Code = "expense", Name = "Expense claim" };
            // claim has no actors, so ProcessRunTimeEngine gives its task to the engine's
            // Executor; approve goes to Bob.
            process.Units.Add(new ProcessUnit { Code = "claim", Name = "Claim", Next = { "approve" } });
            process.Units.Add(new ProcessUnit { Code = "approve", Name = "Approve", Actors = { new User { ID = "u2", Name = "Bob" } } });
            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService();
            service.GetProcessRepositoryService().ReleaseProcess(process);
            service.GetProcessRepositoryService().DeployProcess("expense");

            Task flow = service.GetProcessService().StartEx("expense", 0, "Taxi to the airport", "amount=42", null);
            Print(flow.ID);
            while (flow.Status == TaskStatus.Running)
            {
                // After claim is advanced, approve is the one running task. After approve, no unit
                // follows and no task runs, so Advance completes the root and the loop ends.
                Task task = flow.Children.Find(t => t.Status == TaskStatus.Running);
                Console.WriteLine("advancing " + task.UnitName + " of " + task.ExecutorFullName);
                flow = service.GetTaskService().AdvanceEx(task.ID, "ok", "yes", null).Parent;
                Print(flow.ID);
            }
            DataContextManager.EndRequest();
        }

        private static void Print(string flowID)
        {
            Task flow = WorkflowServiceFactory.GetWorkflowService().GetTaskRepositoryService().LoadTask(flowID);
            Console.WriteLine("flow '" + flow.Topics + "' (" + flow.Data + "): " + flow.Status);
            foreach (Task task in flow.Children)
                Console.WriteLine("  " + task.UnitName + ", " + task.ExecutorFullName + ": " + task.Status + (task.Remark == null ? "" : " (" + task.Remark + ")"));
        }
    }
}
