/*
 * Base control whose GetJsonString returns null until a subclass overrides it to serialize its own
 * state.
 */
namespace PCBIM.UI
{
    using System.Windows.Controls;

    /// <summary>
    /// UserControl的基类
    /// </summary>
    public class BaseUserCtrl:UserControl
    {
        /// <summary>
        /// 在主线程转换UserControl为字符串以存储,开销需重点关注!
        /// </summary>
        /// <returns>Null:非基类实现</returns>
        public virtual string GetJsonString()
        {
            return null;
        }
    }
}
