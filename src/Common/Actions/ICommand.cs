namespace VALRELIO.Workflow.Common.Actions
{
    /// <summary>
    /// 命令
    /// </summary>
    public interface ICommand
    {
    }

    /// <summary>
    /// 命令执行器
    /// </summary>
    public interface ICommandExecutor
    {
        void Execute(ActionImpl action);
    }
}
