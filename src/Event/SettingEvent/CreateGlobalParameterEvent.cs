/*
 * Saves the JSON currently held by ExApp.Subscribe.GlobalWnd into the document as a global
 * parameter named "GlobalParam", inside one transaction that has an RvFailuresPreprocessor
 * attached. On success it commits and reports; on any exception it shows the stack trace and rolls
 * back.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PCBIM.Helper.Revit;
using System;
using System.Windows;

namespace PCBIM.Event.SettingEvent
{
    class CreateGlobalParameterEvent : BaseEvent
    {
        public override string EventName => "创建全局参数";

        protected override void EventExecute()
        {
            //事件外部全局变量传递
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document revitDoc = uiDoc.Document;

            using (Transaction tran = new Transaction(revitDoc, EventName))
            {
                try
                {
                    tran.Start();
                    FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
                    RvFailuresPreprocessor failurePreprocessor = new RvFailuresPreprocessor();
                    failOpt.SetFailuresPreprocessor(failurePreprocessor);
                    tran.SetFailureHandlingOptions(failOpt);

                    string jsonStr = ExApp.Subscribe.GlobalWnd.GetJsonString();

                    // The whole JSON string is handed to RvModify.CreateGlobalParameter as the
                    // parameter's content; the returned parameter is not used further.
                    GlobalParameter param = RvModify.CreateGlobalParameter(revitDoc, "GlobalParam", jsonStr);

                    

                    tran.Commit();
                    MessageBox.Show("全局参数保存成功!");
                }
                catch (Exception e)
                {

                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    tran.RollBack();
                }

            }
        }
    }
}
