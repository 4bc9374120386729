using System;

namespace VALRELIO.Workflow.WorkflowEngines.Service
{
    /// <summary>
    /// 工作流任务引擎基础服务接口
    /// </summary>
    public interface ITaskService : IBaseService
    {
        #region 任务中心服务功能：启动任务，信号查询，信号驱动
        /// <summary>
        /// 开始任务，启动工作流
        /// </summary>
        /// <param name="taskControl" type="VALRELIO.Workflow.Tasks.TaskControl">
        ///     <para>
        ///   启动任务
        ///     </para>
        /// </param>
        /// <returns>启动后，工作流产生的任务</returns>
        Tasks.Task Start(VALRELIO.Workflow.Tasks.TaskControl taskControl);

        /// <summary>
        /// 信号查询
        /// </summary>
        /// <param name="taskID" type="System.String">
        ///     <para>
        ///   工作流任务主键唯一标识
        ///     </para>
        /// </param>
        /// <param name="signal" type="System.String">
        ///     <para>
        ///   信号名称
        ///     </para>
        /// </param>
        /// <param name="parameters" type="System.String[]">
        ///     <para>
        ///   附属参数列表
        ///     </para>
        /// </param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl SignalQuery(string taskID, string signal, params string[] parameters);

        /// <summary>
        /// 信号查询
        /// </summary>
        /// <param name="task" type="VALRELIO.Workflow.Tasks.Task">
        ///     <para>
        ///   工作流任务实体
        ///     </para>
        /// </param>
        /// <param name="signal" type="System.String">
        ///     <para>
        ///   信号名称
        ///     </para>
        /// </param>
        /// <param name="parameters" type="String[]">
        ///     <para>
        ///   附属参数列表
        ///     </para>
        /// </param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl SignalQuery(Tasks.Task task, string signal, params string[] parameters);

        /// <summary>
        /// 信号驱动
        /// </summary>
        /// <param name="taskID" type="System.String">
        ///     <para>
        ///   工作流任务主键
        ///     </para>
        /// </param>
        /// <param name="signal" type="System.String">
        ///     <para>
        ///   信号名称
        ///     </para>
        /// </param>
        /// <param name="control" type="VALRELIO.Workflow.Tasks.TaskControl">
        ///     <para>
        ///   授权控件
        ///     </para>
        /// </param>
        /// <param name="parameters">任务附属参数</param>
        /// <returns>工作流任务</returns>
        Tasks.Task Signal(string taskID, string signal, VALRELIO.Workflow.Tasks.TaskControl control, params string[] parameters);

        #endregion

        #region 任务驱动：智能进展，进展，回退，终止，转办
        /// <summary>
        /// 智能进展查询
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl SmartAdvanceQueryEx(string taskID, string remark, string result);

        /// <summary>
        /// Overload that takes the bare parameter list in place of the remark/result pair of
        /// SmartAdvanceQueryEx. It returns the authorisation control that SmartAdvance expects, so
        /// query before driving.
        /// </summary>
        Tasks.TaskControl SmartAdvanceQuery(string taskID, params string[] parameters);

        /// <summary>
        /// Same query as the taskID overload, but for a task entity the caller already holds. The
        /// result must still be passed to SmartAdvance, which is keyed by taskID or task.
        /// </summary>
        Tasks.TaskControl SmartAdvanceQuery(Tasks.Task task, params string[] parameters);

        /// <summary>
        /// 智能进展驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <param name="control">授权控件</param>
        /// <returns>工作流任务</returns>
        Tasks.Task SmartAdvanceEx(string taskID, string remark, string result, Tasks.TaskControl control);

        /// <summary>
        /// 智能进展驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="control">授权控件</param>
        /// <param name="parameters">任务附属参数</param>
        /// <returns>工作流任务</returns>
        Tasks.Task SmartAdvance(string taskID, Tasks.TaskControl control, params string[] parameters);

        /// <summary>
        /// Variant for a task entity the caller already holds: realTrigger names the action to run
        /// (advance, back, ...), whatever the task's trigger list says. The control is meant to be
        /// the one returned by SmartAdvanceQuery for this task.
        /// </summary>
        Tasks.Task SmartAdvance(string realTrigger, Tasks.Task task, Tasks.TaskControl control, params string[] parameters);

        /// <summary>
        /// 进展查询
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl AdvanceQueryEx(string taskID, string remark, string result);

        /// <summary>
        /// Parameter-list form of AdvanceQueryEx. The returned control is the argument Advance
        /// takes, so the query comes first.
        /// </summary>
        Tasks.TaskControl AdvanceQuery(string taskID, params string[] parameters);

        /// <summary>
        /// Entity form of AdvanceQuery. It returns the same kind of authorisation control as the
        /// taskID form.
        /// </summary>
        Tasks.TaskControl AdvanceQuery(Tasks.Task task, params string[] parameters);

        /// <summary>
        /// 进展任务驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <param name="control">授权控件</param>
        /// <returns>工作流任务</returns>
        Tasks.Task AdvanceEx(string taskID, string remark, string result, Tasks.TaskControl control);

        /// <summary>
        /// Drives a plain advance with the control from AdvanceQuery and extra parameters. The
        /// parameter list may be empty, since params allows zero arguments.
        /// </summary>
        Tasks.Task Advance(string taskID, Tasks.TaskControl control, params string[] parameters);

        /// <summary>
        /// 回退查询
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl BackQueryEx(string taskID, string remark, string result);

        /// <summary>
        /// Parameter-list form of BackQueryEx. It yields the control that Back consumes.
        /// </summary>
        Tasks.TaskControl BackQuery(string taskID, params string[] parameters);

        /// <summary>
        /// Entity form of BackQuery.
        /// </summary>
        Tasks.TaskControl BackQuery(Tasks.Task task, params string[] parameters);

        /// <summary>
        /// 回退驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <param name="control">授权控件</param>
        /// <returns>工作流任务</returns>
        Tasks.Task BackEx(string taskID, string remark, string result, Tasks.TaskControl control);

        /// <summary>
        /// Moves the task back using the control obtained from BackQuery.
        /// </summary>
        Tasks.Task Back(string taskID, Tasks.TaskControl control, params string[] parameters);

        /// <summary>
        /// 终止查询
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl AbortQueryEx(string taskID, string remark, string result);

        /// <summary>
        /// Parameter-list form of AbortQueryEx. It yields the control that Abort consumes.
        /// </summary>
        Tasks.TaskControl AbortQuery(string taskID, params string[] parameters);

        /// <summary>
        /// Entity form of AbortQuery.
        /// </summary>
        Tasks.TaskControl AbortQuery(Tasks.Task task, params string[] parameters);

        /// <summary>
        /// Like AbortEx, but with "real=true": the abort runs with a default control built from the
        /// task, without asking AbortQuery.
        /// </summary>
        Tasks.Task RealAbortEx(string taskID, string remark, string result, Tasks.TaskControl control);

        /// <summary>
        /// 终止任务驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <param name="control">授权控件</param>
        /// <returns>工作流任务</returns>
        Tasks.Task AbortEx(string taskID, string remark, string result, Tasks.TaskControl control);

        /// <summary>
        /// Aborts with the control obtained from AbortQuery. Extra parameters are optional.
        /// </summary>
        Tasks.Task Abort(string taskID, Tasks.TaskControl taskControl, params string[] parameters);

        /// <summary>
        /// 转办查询
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl TransQueryEx(string taskID, string remark, string result);

        /// <summary>
        /// Parameter-list form of TransQueryEx. It yields the control that Trans consumes.
        /// </summary>
        Tasks.TaskControl TransQuery(string taskID, params string[] parameters);

        /// <summary>
        /// Entity form of TransQuery.
        /// </summary>
        Tasks.TaskControl TransQuery(Tasks.Task task, params string[] parameters);

        /// <summary>
        /// 转办驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <param name="taskControl">授权控件</param>
        /// <returns>工作流任务</returns>
        Tasks.Task TransEx(string taskID, string remark, string result, Tasks.TaskControl taskControl);

        /// <summary>
        /// Transfers the task using the control obtained from TransQuery.
        /// </summary>
        Tasks.Task Trans(string taskID, Tasks.TaskControl taskControl, params string[] parameters);

        #endregion

        #region 任务相态：撤回，打开，结束和超时
        /// <summary>
        /// 任务撤回
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <returns>工作流任务</returns>
        Tasks.Task Recover(string taskID);

        /// <summary>
        /// 任务打开
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <returns>工作流任务</returns>
        Tasks.Task Open(string taskID);

        /// <summary>
        /// 任务结束
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <returns>工作流任务</returns>
        Tasks.Task Finish(string taskID);

        /// <summary>
        /// 任务超时
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <returns>工作流任务</returns>
        Tasks.Task Timeout(string taskID);
        #endregion

        #region Other
        /// <summary>
        /// 修改查询
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl ChangeQueryEx(string taskID, string remark, string result);

        /// <summary>
        /// Parameter-list form of ChangeQueryEx. It yields the control that Change consumes.
        /// </summary>
        Tasks.TaskControl ChangeQuery(string taskID, params string[] parameters);

        /// <summary>
        /// Entity form of ChangeQuery.
        /// </summary>
        Tasks.TaskControl ChangeQuery(Tasks.Task task, params string[] parameters);

        /// <summary>
        /// 修改驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <param name="taskControl">任务授权</param>
        /// <returns>工作流任务</returns>
        Tasks.Task ChangeEx(string taskID, string remark, string result, Tasks.TaskControl taskControl);

        /// <summary>
        /// Changes the task using the control obtained from ChangeQuery.
        /// </summary>
        Tasks.Task Change(string taskID, Tasks.TaskControl taskControl, params string[] parameters);

        /// <summary>
        /// 催办查询
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <returns>返回授权控件</returns>
        Tasks.TaskControl HurryQueryEx(string taskID, string remark, string result);

        /// <summary>
        /// Parameter-list form of HurryQueryEx. It yields the control that Hurry consumes.
        /// </summary>
        Tasks.TaskControl HurryQuery(string taskID, params string[] parameters);

        /// <summary>
        /// Entity form of HurryQuery.
        /// </summary>
        Tasks.TaskControl HurryQuery(Tasks.Task task, params string[] parameters);

        /// <summary>
        /// 催办驱动
        /// </summary>
        /// <param name="taskID">工作流任务主键</param>
        /// <param name="remark">办理意见</param>
        /// <param name="result">办理结果</param>
        /// <param name="taskControl">任务授权</param>
        /// <returns>工作流任务</returns>
        Tasks.Task HurryEx(string taskID, string remark, string result, Tasks.TaskControl taskControl);

        /// <summary>
        /// Hurries the task using the control obtained from HurryQuery.
        /// </summary>
        Tasks.Task Hurry(string taskID, Tasks.TaskControl taskControl, params string[] parameters);

        /// <summary>
        /// Like Recover, Open, Finish and Timeout, this takes only the task key and needs no prior
        /// query or control.
        /// </summary>
        Tasks.Task Refresh(string taskID);
        #endregion
    }
}
