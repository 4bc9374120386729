/*
 * Gives each workflow test its own temporary SQLite file and a known static state, and builds a
 * three-unit leave process whose subscribers write into a shared list. The constructor points the
 * global config at the new file, empties the engine pool, registers subscribers and clears
 * recorded events. Dispose ends the request, releases pooled connections and deletes the file.
 * Test parallelization is disabled because all of this state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.Orgs;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.ProcessRepositoryEngines;
using VALRELIO.Workflow.Tasks;
using VALRELIO.Workflow.WorkflowEngines.Service;
using VALRELIO.Workflow.WorkflowEngines.Subscribers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALRELIO.Workflow.Tests
{
    /// <summary>
    /// Each test on a database of its own, with an empty subscriber registry.
    /// </summary>
    public abstract class WorkflowTestBase : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each test instance gets a
        /// distinct file name.
        /// </summary>
        private readonly string _database = Path.Combine(Path.GetTempPath(), "workflow-test-" + Guid.NewGuid().ToString("N") + ".db");

        protected WorkflowTestBase()
        {
            WorkflowConfig.Instance().ConnectionString = "Data Source=" + _database;
            WorkflowConfig.Instance().Message.Mode = "";
            // Runs after the connection string is set, so this test starts with an empty engine
            // pool.
            ProcessRepositoryEngineFactory.CreateInstance().ClearPool();
            WorkflowEventSubscriber.RegisterAll();
            RecordingHandler.Events.Clear();
        }

        public void Dispose()
        {
            // Closes the request context opened through BeginRequest before connections are
            // released.
            DataContextManager.EndRequest();
            // Pooled connections can keep the file open, so pools are cleared before File.Delete.
            SqliteConnection.ClearAllPools();
            File.Delete(_database);
        }

        protected static User U(string id, string name)
        {
            return new User { ID = id, Name = name };
        }

        /// <summary>
        /// Reads alternating name/value pairs; ("a","1","b","2") sets two values, while an odd
        /// count such as three throws IndexOutOfRangeException when i is 2.
        /// </summary>
        protected static void BeginRequest(params string[] namesAndValues)
        {
            RequestContext context = new RequestContext();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                context.SetValue(namesAndValues[i], namesAndValues[i + 1]);
            DataContextManager.BeginRequest(context);
        }

        /// <summary>
        /// apply (Ann) → approve (Bob, Cid; trigger) → archive (Dan), with a subscriber to
        /// startProcess, pauseProcess and endProcess.
        /// </summary>
        protected static Process.Process Leave(string approveName = "Approve")
        {
            Process.Process process = new Process.Process { Code = "leave", Name = "Leave", Entity = "LeaveForm" };
            process.Units.Add(new ProcessUnit { Code = "apply", Name = "Apply", Actors = { U("u1", "Ann") }, Next = { "approve" } });
            process.Units.Add(new ProcessUnit
            {
                Code = "approve", Name = approveName, Actors = { U("u2", "Bob"), U("u3", "Cid") }, Next = { "archive" },
                Trigger = "[{\"id\":\"advance\",\"text\":\"Agree\",\"rt\":\"yes\"},{\"id\":\"back\",\"text\":\"Reject\",\"rt\":\"no\"},{\"id\":\"back\",\"text\":\"Return\"}]"
            });
            process.Units.Add(new ProcessUnit { Code = "archive", Name = "Archive", Actors = { U("u4", "Dan") } });
            // Each of the three events gets one subscriber that names RecordingHandler by its
            // assembly-qualified name.
            foreach (string eventName in new[] { "startProcess", "pauseProcess", "endProcess" })
                process.Subscribers.Add(new WorkflowSubscriber { EventName = eventName, Handler = typeof(RecordingHandler).AssemblyQualifiedName });
            return process;
        }
    }

    public class RecordingHandler : IWorkflowEventHandler
    {
        /// <summary>
        /// Static and shared by all tests; the base constructor clears it so each test sees only
        /// its own entries.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        public void Handle(string eventName, Task task)
        {
            // Entries look like "endProcess:" followed by the task ID.
            Events.Add(eventName + ":" + task.ID);
        }
    }
}
