/*
 * Stores process definitions in WF_PROCESS as XML by code and version, with a Deployed flag. It
 * reads them back through a static pool that every engine instance shares. GetProcess resolves
 * version 0 to the highest released version and caches each definition under its code and version.
 * The deploy and subscriber methods read the flag and load definitions through GetProcess.
 * ReleaseProcess writes only the table, so a cached definition stays in the pool until ClearPool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using VALRELIO.Workflow.Common.Exceptions;
using VALRELIO.Workflow.Process;
using VALRELIO.Workflow.WorkflowEngines.ProcessDataBaseProvider;

namespace VALRELIO.Workflow.ProcessRepositoryEngines
{
    public interface IProcessRepositoryEngine
    {
        Process.Process GetProcess(string code, int version);

        Process.Process GetDeployedProcess(string code, int version);

        void ReleaseProcess(Process.Process process);

        List<WorkflowSubscriber> GetSubscribers(string eventName);

        List<WorkflowSubscriber> DeployProcess(string code, int version);

        void UnDeployProcess(string code, int version);

        void ClearPool();
    }

    /// <summary>
    /// Each call gives a new engine, but all of them share the pool.
    /// </summary>
    public static class ProcessRepositoryEngineFactory
    {
        public static IProcessRepositoryEngine CreateInstance()
        {
            return new ProcessRepositoryEngine();
        }
    }

    /// <summary>
    /// Process definitions, stored as XML. Version 0 means the latest. Loaded definitions are kept
    /// in one pool that all instances share, until ClearPool.
    /// </summary>
    public class ProcessRepositoryEngine : IProcessRepositoryEngine
    {
        /// <summary>
        /// Keyed by code and version, for example "expense/1"; the cached objects are handed out as
        /// they are, not copied.
        /// </summary>
        private static readonly Dictionary<string, Process.Process> _pool = new Dictionary<string, Process.Process>();
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(Process.Process));

        /// <summary>
        /// Null when no such definition was released.
        /// </summary>
        public Process.Process GetProcess(string code, int version)
        {
            if (version == 0)
            {
                object latest = DataBaseProvider.Scalar("SELECT MAX(\"Version\") FROM WF_PROCESS WHERE \"Code\" = @p0", code);
                // MAX over no rows gives one NULL row, so an unreleased code shows as DBNull
                // rather than null.
                if (latest is DBNull)
                    return null;
                version = Convert.ToInt32(latest);
            }
            lock (_pool)
            {
                Process.Process process;
                if (_pool.TryGetValue(code + "/" + version, out process))
                    return process;
                string definition = (string)DataBaseProvider.Scalar("SELECT \"Definition\" FROM WF_PROCESS WHERE \"Code\" = @p0 AND \"Version\" = @p1", code, version);
                if (definition == null)
                    return null;
                process = (Process.Process)_serializer.Deserialize(new StringReader(definition));
                // The stored XML holds the Version the caller released with, which is 0 for an
                // auto-numbered release, so the row's version is set here.
                process.Version = version;
                _pool[code + "/" + version] = process;
                return process;
            }
        }

        /// <summary>
        /// Null when not deployed.
        /// </summary>
        public Process.Process GetDeployedProcess(string code, int version)
        {
            // With version 0 the @p1 = 0 test passes and the highest deployed version is taken;
            // otherwise that version is taken, but only if it is deployed. For example, with
            // versions 1 and 2 and only 1 deployed, 0 gives 1, 1 gives 1 and 2 gives null.
            object deployed = DataBaseProvider.Scalar("SELECT MAX(\"Version\") FROM WF_PROCESS WHERE \"Code\" = @p0 AND \"Deployed\" = 1 AND (@p1 = 0 OR \"Version\" = @p1)", code, version);
            return deployed is DBNull ? null : GetProcess(code, Convert.ToInt32(deployed));
        }

        /// <summary>
        /// Version 0 takes the next free version number; the same code and version again replaces
        /// the definition.
        /// </summary>
        public void ReleaseProcess(Process.Process process)
        {
            int version = process.Version;
            // The next number after the highest released one: 1 for a new code, 3 after versions 1
            // and 2.
            if (version == 0)
                version = Convert.ToInt32(DataBaseProvider.Scalar("SELECT IFNULL(MAX(\"Version\"), 0) + 1 FROM WF_PROCESS WHERE \"Code\" = @p0", process.Code));
            StringWriter definition = new StringWriter();
            _serializer.Serialize(definition, process);
            // Releasing an existing code and version replaces only the Definition column, so its
            // Deployed flag stays as it was.
            DataBaseProvider.Execute("INSERT INTO WF_PROCESS (\"Code\", \"Version\", \"Definition\") VALUES (@p0, @p1, @p2) "
                + "ON CONFLICT (\"Code\", \"Version\") DO UPDATE SET \"Definition\" = excluded.\"Definition\"", process.Code, version, definition.ToString());
        }

        /// <summary>
        /// The subscribers of the deployed processes to that event; a null name: to every event.
        /// </summary>
        public List<WorkflowSubscriber> GetSubscribers(string eventName)
        {
            List<WorkflowSubscriber> subscribers = new List<WorkflowSubscriber>();
            foreach (Dictionary<string, object> row in DataBaseProvider.Query("SELECT \"Code\", \"Version\" FROM WF_PROCESS WHERE \"Deployed\" = 1"))
            {
                Process.Process process = GetProcess((string)row["Code"], Convert.ToInt32(row["Version"]));
                subscribers.AddRange(DoGetSubscribers(process).FindAll(s => eventName == null || s.EventName == eventName));
            }
            return subscribers;
        }

        public List<WorkflowSubscriber> DeployProcess(string code, int version)
        {
            Process.Process process = GetProcess(code, version);
            if (process == null)
                throw new WorkflowException("Process " + code + " version " + version + " was never released.");
            // process.Version is the resolved number, so deploying version 0 marks the latest
            // released version.
            DataBaseProvider.Execute("UPDATE WF_PROCESS SET \"Deployed\" = 1 WHERE \"Code\" = @p0 AND \"Version\" = @p1", code, process.Version);
            return DoGetSubscribers(process);
        }

        public void UnDeployProcess(string code, int version)
        {
            // Version 0 clears the flag on every version of the code.
            DataBaseProvider.Execute("UPDATE WF_PROCESS SET \"Deployed\" = 0 WHERE \"Code\" = @p0 AND (@p1 = 0 OR \"Version\" = @p1)", code, version);
        }

        public void ClearPool()
        {
            lock (_pool)
                _pool.Clear();
        }

        private static List<WorkflowSubscriber> DoGetSubscribers(Process.Process process)
        {
            foreach (WorkflowSubscriber subscriber in process.Subscribers)
            {
                // The stamps are written into the pooled definition, and its own list is returned,
                // not a copy.
                subscriber.ProcessCode = process.Code;
                subscriber.ProcessVersion = process.Version;
            }
            return process.Subscribers;
        }
    }
}
