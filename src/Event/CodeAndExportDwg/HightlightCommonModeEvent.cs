/*
 * Selects in the UI every floor slab on the active view's level that shares the picked slab's PN
 * code. The user picks a slab, and its stored JSON is checked for data and a pnCodeNum value. Each
 * slab on that level is then compared by the same key, with the work wrapped in a transaction that
 * is committed on success.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using PCBIM.Helper.Revit;
using System.Windows;
using Newtonsoft.Json;
using PCBIM.Helper.Public;
using System.Collections.Generic;
using System;

namespace PCBIM.Event.CodeAndExportDwg
{
    internal class HightlightCommonModeEvent : BaseEvent
    {
        public override string EventName => "查看共模构件";
        
        protected override void EventExecute()
        {
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document doc = uiDoc.Document;

            using (Transaction tran = new Transaction(doc, EventName))
            {
                try
                {
                    tran.Start();
                    
                    HightlightCommonMode(uiDoc);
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
        /// 高亮显示共模构件
        /// </summary>
        /// <param name="uiDoc"></param>
        private void HightlightCommonMode(UIDocument uiDoc)
        {
            //筛选出叠合楼板构件
            Element elem = RvPublic.GetSelFloorSlab(uiDoc, "请选择需要查看的构件");
            if (elem == null)
            {
                MessageBox.Show("请选择构件");
                return;
            }

            string str = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
            if (string.IsNullOrEmpty(str))
            {
                MessageBox.Show("该构件参数值为空!");
                return;
            }

            //获取该构件的PN号
            string pnSlab = RvPublic.GetStringFromJsonString(str, "pnCodeNum");
            // The PN is read by key from the raw JSON, not through the data class.
            if (string.IsNullOrEmpty(pnSlab))
            {
                MessageBox.Show("请先编号!");
                return;
            }
            //获取当前视图标高
            string level = uiDoc.Document.ActiveView.GenLevel.Name;
            List<Element> elements = RvPublic.GetElementsFromDoc(uiDoc.Document, "叠合楼板", level);

            List<ElementId> elemSameAss = new List<ElementId>();
            // Slabs lacking data or a PN are skipped, and matches need exact string equality.
            foreach (Element elem1 in elements)
            {
                string str1 = RvModify.ReadDataInInstance(elem1, FloorSlabPublic.SCHEMADATANAME);
                string pnCode = RvPublic.GetStringFromJsonString(str1, "pnCodeNum");
                //判断获取的共模构件编号和该构件编号是否一直，若多的话，这里的编号一致性逻辑要进行修改
                if (string.IsNullOrEmpty(pnCode))
                {
                    continue;
                }
                else if (pnSlab.Equals(pnCode))
                {
                    elemSameAss.Add(elem1.Id);
                }
            }
            // Replaces the current selection, so an empty list clears it.
            uiDoc.Selection.SetElementIds(elemSameAss);
        }
    }
}
