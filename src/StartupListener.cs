/*
 * Hooks the workflow engine into runtime startup: when the runtime raises OnStart, the listener
 * calls WorkflowEventSubscriber.RegisterAll and does nothing else.
 */
using VALRELIO.Runtime.Biz.Listener;

using VALRELIO.Workflow.Common.Config;
using VALRELIO.Workflow.WorkflowEngines.Subscribers;

namespace VALRELIO.Workflow.WorkflowEngines
{
    public class StartupListener : VALRELIO.Runtime.Core.AbstractRuntimeListener
    {
        #region 8. 系统启动 - Method

        /// <summary>
        /// 在服务器开启时，注册全部工作流事件订阅者。
        /// </summary>
        public override void OnStart(VALRELIO.Runtime.Core.RuntimeEventArgs e)
        {
            WorkflowEventSubscriber.RegisterAll();
        }

        #endregion
    }
}
