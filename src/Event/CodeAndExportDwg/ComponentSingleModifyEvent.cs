/*
 * Lets the user pick one coded floor slab and opens the slab editing window on its stored data.
 * That window is wired to apply changes to that slab alone or to a batch of slabs sharing its PN
 * code. The picked slab is kept in the shared GlobalElement, and any open GlobalWnd is closed and
 * replaced by a new FloorSlabWnd. The scope comes from selType in the window JSON: the chosen
 * slab, same-PN slabs on its level, same-PN slabs at the same plan position on any level, or all
 * same-PN slabs. The edits themselves run later, through the ModifyEvent external event set on the
 * new window.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using PCBIM.Helper.Revit;
using System.Windows;
using Newtonsoft.Json;
using PCBIM.Helper.Public;
using PCBIM.Model.JsonData;
using PCBIM.UI.FloorSlab;
using static PCBIM.ExApp.Subscribe;
using PCBIM.Event.FloorSlabEvent;
using System.Collections.Generic;
using System;

namespace PCBIM.Event.CodeAndExportDwg
{
    internal class ComponentSingleModifyEvent : BaseEvent
    {
        public override string EventName => "单选修改";

        /// <summary>
        /// The transaction commits even when the method returns early, since those paths only show
        /// a message.
        /// </summary>
        protected override void EventExecute()
        {
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document doc = uiDoc.Document;

            using (Transaction tran = new Transaction(doc, EventName))
            {
                try
                {
                    tran.Start();
                    var failOpts = tran.GetFailureHandlingOptions();
                    failOpts.SetFailuresPreprocessor(new RvFailuresPreprocessor());
                    tran.SetFailureHandlingOptions(failOpts);

                    // The JSON is read from the current window before that window is closed and
                    // replaced below.
                    String jsonString = GlobalWnd.GetJsonString();
                    ComponentSingleModify(uiDoc, jsonString);
                    tran.Commit();
                }
                catch (Exception e)
                {
                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    tran.RollBack();
                }
            }
        }

        /// <summary>
        /// 构件单选修改方法
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="jsonString"></param>
        private void ComponentSingleModify(UIDocument uiDoc, string jsonString)
        {
            //筛选出叠合楼板构件
            GlobalElement = RvPublic.GetSelFloorSlab(uiDoc, "请选择需要修改的构件");
            // GlobalElement is shared state, and other events, such as manual coding, act on the
            // slab chosen here.
            if (GlobalElement == null)
            {
                MessageBox.Show("请选择构件");
                return;
            }

            string str = RvModify.ReadDataInInstance(GlobalElement, FloorSlabPublic.SCHEMADATANAME);
            // Deserialization happens before the emptiness check below, and that check decides
            // whether to continue.
            FloorSlabInfoData jsonData = JsonConvert.DeserializeObject<FloorSlabInfoData>(str);
            if (string.IsNullOrEmpty(str))
            {
                MessageBox.Show("部件中不包含叠合楼板");
                return;
            }

            //给构件模型中原有编号赋值
            string devCode = jsonData.ComponentCode;
            // Slabs without a component code are refused, since the batch scopes match on PN code.
            if (string.IsNullOrEmpty(devCode))
            {
                MessageBox.Show("请先进行构件编号");
                return;
            }
            // The flag is set only on the copy handed to the window; nothing is written to the
            // slab here.
            jsonData.Code.IsAlteration = true;

            // selType must be present in the JSON. A value that matches none of the four labels
            // leaves the new window created but never shown.
            string selType = RvPublic.GetStringFromJsonString(jsonString, "selType");
            /*-----------判断UI是否为空，若不为空则先关闭-----------*/
            if (GlobalWnd != null)
            {
                GlobalWnd.Close();
            }

            // The window receives the slab's data with IsAlteration set, and each branch below
            // attaches its modify event before Show.
            GlobalWnd = new FloorSlabWnd(uiDoc.Document, JsonConvert.SerializeObject(jsonData), true);
            /*单选修改-----------------------------------------*/
            if (selType.Equals("应用于选中构件"))
            {
                GlobalWnd.ModifyEvent = ExternalEvent.Create(new ModifyFloorSlabEvent());
                GlobalWnd.Show();
            }
            /*批量-应用于同层共模构件-----------------------------------------*/
            else if (selType.Equals("应用于同层共模构件"))
            {
                //获取该构件的PN号
                string pnSlab = jsonData.PnCodeNum;
                // The level comes from the picked slab, not from the active view. The resulting
                // list keeps slabs whose PN equals the picked one, including the picked slab
                // itself.
                Level level = RvPublic.GetLevel(uiDoc.Document, GlobalElement);
                List<Element> elements = RvPublic.GetElementsFromDoc(uiDoc.Document, FamilySymbolName.FLOORSLAB, level.Name);

                List<Element> elemSameAss = new List<Element>();
                // Slabs with no stored data or no PN are skipped.
                foreach (Element elem in elements)
                {
                    FloorSlabInfoData jsonData1 = RvPublic.GetFloorSlabInfoData(elem);
                    string pnCode = jsonData1?.PnCodeNum;
                    //判断获取的共模构件编号和该构件编号是否一直，若多的话，这里的编号一致性逻辑要进行修改
                    if (string.IsNullOrEmpty(pnCode))
                    {
                        continue;
                    }
                    else if (pnSlab.Equals(pnCode))
                    {
                        elemSameAss.Add(elem);
                    }
                }
                GlobalWnd.ModifyEvent = ExternalEvent.Create(new BatchModifyFloorSlabEvent(elemSameAss));
                GlobalWnd.Show();
            }
            /*批量-应用于其它层相同位置共模构件-----------------------------------------*/
            else if (selType.Equals("应用于其它层相同位置共模构件"))
            {
                //获取该构件的PN号
                string pnSlab = jsonData.PnCodeNum;
                // Only the X and Y of the bounding-box centres are compared, with tolerance 1. Z
                // is ignored, so matching slabs stacked on any level are gathered.
                XYZ point = RvPublic.GetBoundingBoxCenter(uiDoc.Document, GlobalElement);
                List<Element> elemSameAss = new List<Element>();

                List<Element> floorslabs = RvPublic.GetElementsFromDoc(uiDoc.Document, FamilySymbolName.FLOORSLAB);
                foreach (Element floorslab in floorslabs)
                {
                    FloorSlabInfoData jsonData1 = RvPublic.GetFloorSlabInfoData(floorslab);
                    string pnCode = jsonData1?.PnCodeNum;
                    XYZ point1 = RvPublic.GetBoundingBoxCenter(uiDoc.Document, floorslab);
                    //判断获取的共模构件编号和该构件编号是否一直，若多的话，这里的编号一致性逻辑要进行修改
                    if (string.IsNullOrEmpty(pnCode))
                    {
                        continue;
                    }
                    else if (RvPublic.DoubleEquals(point1.X, point.X, 1) && RvPublic.DoubleEquals(point1.Y, point.Y, 1) && pnSlab.Equals(pnCode))
                    {
                        elemSameAss.Add(floorslab);
                    }
                }
                GlobalWnd.ModifyEvent = ExternalEvent.Create(new BatchModifyFloorSlabEvent(elemSameAss));
                GlobalWnd.Show();
            }
            /*批量-应用于所有共模构件-----------------------------------------*/
            else if (selType.Equals("应用于所有共模构件"))
            {
                //获取该构件的PN号
                string pnSlab = jsonData.PnCodeNum;
                // Every floor-slab instance in the document is scanned, whatever its level or
                // position.
                List<Element> floorslabs = RvPublic.GetElementsFromDoc(uiDoc.Document, FamilySymbolName.FLOORSLAB);
                List<Element> elemGlobal = new List<Element>();
                foreach (Element floorslab in floorslabs)
                {
                    FloorSlabInfoData jsonData1 = RvPublic.GetFloorSlabInfoData(floorslab);
                    string pnCode = jsonData1?.PnCodeNum;
                    //判断获取的共模构件编号和该构件编号是否一直，若多的话，这里的编号一致性逻辑要进行修改
                    if (string.IsNullOrEmpty(pnCode))
                    {
                        continue;
                    }
                    else if (pnSlab.Equals(pnCode))
                    {
                        elemGlobal.Add(floorslab);
                    }
                }
                // Each batch event receives its list when it is created, so slabs added or recoded
                // after this point are not included.
                GlobalWnd.ModifyEvent = ExternalEvent.Create(new BatchModifyFloorSlabEvent(elemGlobal));
                GlobalWnd.Show();
            }
        }
    }
}
