namespace PCBIM.Factory
{
    /// <summary>
    /// 构件工厂界面
    /// </summary>
    public interface IComponentFactory
    {
        /// <summary>
        /// 构件工厂执行接口
        /// </summary>
        bool Run ();
    }
}
