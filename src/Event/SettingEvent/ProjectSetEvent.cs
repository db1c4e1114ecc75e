/*
 * Rebuilds a project's levels from settings JSON in three committed transactions. First, the
 * project fields are stored as a "ProjectInfo" global parameter and a tempLevel is created so that
 * a plan view can be made active. Next, the old levels are cleared and new ones named 1F, 2F and
 * so on are created from the comma-separated floors elevations. Finally, with 1F active, tempLevel
 * is removed. Each commit happens before the active view changes, so the active view is always
 * moved off a level before that level is cleared.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Public;
using System.Windows;

namespace PCBIM.Event.SettingEvent
{
    class ProjectSetEvent : BaseEvent
    {
        public override string EventName => "项目设置";

        protected override void EventExecute()
        {
            //事件外部全局变量传递
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document revitDoc = uiDoc.Document;

            using (Transaction tran = new Transaction(revitDoc, EventName))
            {
                try
                {
                    FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
                    RvFailuresPreprocessor failurePreprocessor = new RvFailuresPreprocessor();
                    failOpt.SetFailuresPreprocessor(failurePreprocessor);
                    tran.SetFailureHandlingOptions(failOpt);

                    tran.Start();
                    //1.获取Json字符串
                    string jsonStr = ExApp.Subscribe.GlobalWnd.GetJsonString();
                    //2.解析Json字符串
                    //楼层提送上来的楼层数据
                    Dictionary<string, string> jsonOut = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonStr);
                    Dictionary<string, string> storeDic = new Dictionary<string, string>();
                    // Indexing jsonOut throws KeyNotFoundException if this key, any of the
                    // following keys, or floors is missing; the catch then rolls back the open
                    // transaction.
                    storeDic.Add("projectCode", jsonOut["projectCode"]);
                    storeDic.Add("projectName", jsonOut["projectName"]);
                    storeDic.Add("buildingNo", jsonOut["buildingNo"]);
                    storeDic.Add("floorNum", jsonOut["floorNum"]);
                    string storeJsonStr = JsonConvert.SerializeObject(storeDic);
                    // floors holds comma-separated elevations with empty entries dropped, so
                    // "0,3,,6" yields three levels.
                    List<string> floorValues = new List<string>(jsonOut["floors"].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

                    //2.1获取revit里面的基准标高
                    List<string> revitLevelNames = RvPublic.GetLevel(revitDoc);

                    //2.2创建楼层构件集合
                    //创建一个临时处理的标高0
                    RvModify.CreateLevels(revitDoc, 0, "tempLevel");
                    //储存全局参数
                    GlobalParameter globalParam = RvModify.CreateGlobalParameter(revitDoc, "ProjectInfo", storeJsonStr);

                    tran.Commit();
                    uiDoc.ActiveView = RvModify.GetViewPlan(revitDoc, "tempLevel");

                    tran.Start();
                    //3.删除除了tempLevel外其他标高（包括标高视图）
                    //3.1获取构件集合中关于标高所有的元素
                    foreach (var item in revitLevelNames)
                    {
                        //3.2 删除标高时视图一起删除
                        RvModify.ClearStrLevels(revitDoc, item);
                    }

                    //4.创建标高
                    //4.1构件中的标高首层从1F开始，index从0开始
                    int index = 0;
                    //4.2关联标高视图的创建
                    foreach (var item in floorValues)
                    {
                        // Names come from position rather than value: the first entry becomes 1F
                        // and the second 2F, with each elevation parsed by double.Parse and passed
                        // to CreateLevels unchanged.
                        RvModify.CreateLevels(revitDoc, double.Parse(item), (index + 1).ToString() + "F");
                        index++;
                    }
                    tran.Commit();

                    uiDoc.ActiveView = RvModify.GetViewPlan(revitDoc, "1F");

                    tran.Start();
                    //.强制更新视图后再执行删除操作
                    revitDoc.Regenerate();
                    //5.删除tempLevel
                    RvModify.ClearStrLevels(revitDoc, "tempLevel");
                    tran.Commit();

                    TaskDialog.Show("Revit", "项目设置完成!");

                }
                catch (Exception e)
                {

                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    // Only a transaction still in the Started state is rolled back; stages that
                    // already committed stay in the document.
                    if (tran.GetStatus() == TransactionStatus.Started)
                        tran.RollBack();
                }

            }
        }
        
        
    }

    
}
