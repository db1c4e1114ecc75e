/*
 * Base class for Revit external-event handlers. Execute stores the UIApplication that Revit passes
 * in as _baseApp, then runs the derived EventExecute. Any exception that escapes is shown as a
 * task dialog instead of propagating.
 */
using Autodesk.Revit.UI;
using System;

namespace PCBIM.Event
{
    abstract class BaseEvent : IExternalEventHandler
    {
        /// <summary>
        /// 派生类实现执行方法
        /// </summary>
        protected abstract void EventExecute();

        /// <summary>
        /// 派生类必须初始化事件名称，要求唯一
        /// </summary>
        public abstract string EventName { get; }

        protected UIApplication _baseApp = null;

        /// <summary>
        /// 实现IExternalEventHandler接口
        /// </summary>
        /// <param name="app"></param>
        public void Execute(UIApplication app)
        {
            _baseApp = app;
            try
            {
                EventExecute();
            }
            catch (Exception e)
            {
                TaskDialog.Show("调用派生类方法异常", e.Message);
            }
        }

        public string GetName()
        {
            return EventName;
        }
    }
}
