using System;
using System.IO;

namespace VALRELIO.Workflow.Common.Config
{
    /// <summary>
    /// The engine's settings; one instance.
    /// </summary>
    public class WorkflowConfig
    {
        private static readonly WorkflowConfig _instance = new WorkflowConfig();

        private readonly MessageConfig _message = new MessageConfig();

        public static WorkflowConfig Instance()
        {
            return _instance;
        }

        public MessageConfig Message
        {
            get { return _message; }
        }

        /// <summary>
        /// The SQLite database; by default workflow.db beside the program.
        /// </summary>
        public string ConnectionString { get; set; } = "Data Source=" + Path.Combine(AppContext.BaseDirectory, "workflow.db");
    }

    public class MessageConfig
    {
        /// <summary>
        /// The tips mode that queries give the control items that have none; empty: none.
        /// </summary>
        public string Mode { get; set; } = "";
    }
}
