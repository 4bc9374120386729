/*
 * Checks that the workflow service copies the request's named values into the managed context. A
 * user given to the factory replaces userFID and userFName while other values stay, and
 * ServiceUtils reads the request user.
 */
using System.Collections.Generic;
using VALRELIO.Workflow.Common.Context;
using VALRELIO.Workflow.WorkflowEngines.Service;
using Xunit;

namespace VALRELIO.Workflow.Tests
{
    public class ServiceFactoryTests : WorkflowTestBase
    {
        [Fact]
        public void TheManagedContextHoldsTheRequestValuesUnderTheCallersUser()
        {
            BeginRequest("userFID", "u1", "userFName", "Ann", "dept", "sales");

            IWorkflowService service = WorkflowServiceFactory.GetWorkflowService();
            Dictionary<string, object> data = WorkflowContextManager.ManagedContext.Data;
            Assert.Equal(new object[] { "u1", "Ann", "sales" }, new[] { data["userFID"], data["userFName"], data["dept"] });
            // Every sub-service points back to the same service that made it.
            Assert.Same(service, service.GetTaskService().WorkflowService);
            Assert.Same(service, service.GetTaskRepositoryService().WorkflowService);
            Assert.Same(service, service.GetProcessService().WorkflowService);
            Assert.Same(service, service.GetProcessRepositoryService().WorkflowService);

            WorkflowServiceFactory.GetWorkflowService("u2", "Bob");
            data = WorkflowContextManager.ManagedContext.Data;
            Assert.Equal(new object[] { "u2", "Bob", "sales" }, new[] { data["userFID"], data["userFName"], data["dept"] });

            // With true the context again holds the request user u1, and two engine entries follow
            // the request values.
            WorkflowServiceFactory.GetWorkflowService(true);
            data = WorkflowContextManager.ManagedContext.Data;
            Assert.Equal(new[] { "userFID", "userFName", "dept", "taskRepositoryEngine", "ProcessRepositoryEngine" }, data.Keys);
            Assert.Equal("u1", data["userFID"]);
        }

        [Fact]
        public void GetUserInfoReadsTheRequestUserAndFailsOutsideARequest()
        {
            // Outside a request the user lookup throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => ServiceUtils.GetUserInfo(out _, out _));

            BeginRequest("userFID", "u1", "userFName", "Ann");
            ServiceUtils.GetUserInfo(out string fid, out string fname);
            Assert.Equal(new[] { "u1", "Ann" }, new[] { fid, fname });
        }
    }
}
