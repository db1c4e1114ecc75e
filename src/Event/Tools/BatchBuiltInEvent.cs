/*
 * Places embedded fittings into composite floor slabs in bulk. The JSON from
 * ExApp.Subscribe.GlobalWnd maps a level name to point-to-fitting-name entries, and GetBuiltInData
 * parses it into _builtInData. CreatBuiltIn then visits each slab on each of those levels, keeps
 * only the points inside that slab's outline, and places the matching fittings on the slab. It
 * also writes the fittings into the slab's stored data, cuts the slab with them and adds them to
 * the slab's assembly. The fields hold per-run state set at the start of EventExecute, so the
 * helper methods depend on that call order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;

namespace PCBIM.Event.Tools
{
    class BatchBuiltInEvent : BaseEvent
    {
        private UIDocument _uiDoc;
        private Document _doc;
        private Dictionary<string, Dictionary<XYZ, string>> _builtInData;
        private altelor.pcbim.frmBase _frm;

        public override string EventName => "批量预埋";

        protected override void EventExecute()
        {
            _uiDoc = _baseApp.ActiveUIDocument;
            _doc = _uiDoc.Document;

            // A fresh frmBase is created on each run and passed to SqlHelper for every
            // fitting-name lookup in ModifyJsonStr.
            _frm = new altelor.pcbim.frmBase();

            //创建事务开始创建构件
            try
            {
                string jsonStr = ExApp.Subscribe.GlobalWnd.GetJsonString();
                GetBuiltInData(jsonStr);

                CreatBuiltIn();
                TaskDialog.Show("Revit", "预埋完成！");
            }
            catch (Exception)
            {

                // Rethrowing lets BaseEvent.Execute show the exception message.
                throw;
            }

        }

        private void GetBuiltInData(string jsonStr)
        {
            _builtInData = new Dictionary<string, Dictionary<XYZ, string>>();
            Dictionary<string, Dictionary<string, string>> outStr = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(jsonStr);
            foreach (KeyValuePair<string, Dictionary<string, string>> item in outStr)
            {
                Dictionary<XYZ, string> valueDic = new Dictionary<XYZ, string>();
                Dictionary<string, string> value = item.Value;
                foreach (KeyValuePair<string, string> item1 in value)
                {
                    string temp =item1.Key.Replace("(", "");
                    // Each inner key is a point written as "(x,y,z)"; the parentheses are stripped
                    // and the three comma-separated parts are parsed, so "(1.5,2,0)" becomes
                    // XYZ(1.5, 2, 0). The values are fitting type names.
                    string[] temp1 = temp.Replace(")", "").Split(',');
                    XYZ xyz = new XYZ(double.Parse(temp1[0]), double.Parse(temp1[1]), double.Parse(temp1[2]));
                    valueDic.Add(xyz, item1.Value);
                }
                _builtInData.Add(item.Key, valueDic);
            }
        }

        private void CreatBuiltIn()
        {
            using (Transaction editTrans = new Transaction(_doc, EventName))
            {
                //事务开始
                editTrans.Start();

                FailureHandlingOptions failOpt = editTrans.GetFailureHandlingOptions();
                RvFailuresPreprocessor failurePreprocessor = new RvFailuresPreprocessor();
                failOpt.SetFailuresPreprocessor(failurePreprocessor);
                editTrans.SetFailureHandlingOptions(failOpt);

                foreach (var item in _builtInData)
                {
                    // Only slab instances tied to this level key are fetched; the same key later
                    // selects the point set through the slab's LocationLevel.
                    List<Element> elemList = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB, item.Key);
                    foreach (var elem in elemList)
                    {
                        List<ElementId> assemblyIds = new List<ElementId>();

                        string jsonData = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                        FloorSlabInfoData infoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonData);
                        // A slab whose stored data deserializes to null is skipped without
                        // changes.
                        if (infoData == null)
                        {
                            continue;
                        }

                        XYZ elemLocation = (elem.Location as LocationPoint).Point;

                        Dictionary<XYZ, string> builtInPts = GetFloorslabBuiltIn(infoData, elemLocation);
                        List<Element> builtInEleList = CreateInstance(elem, builtInPts);

                        // The stored JSON is rewritten so the slab's data lists exactly the
                        // fittings placed in this pass.
                        string jsonStr = ModifyJsonStr(infoData, builtInPts, elemLocation);

                        RvModify.WriteDataInInstance(elem, jsonStr, FloorSlabPublic.SCHEMADATANAME);

                        jsonData = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);

                        editTrans.Commit();
                        editTrans.Start();
                        // The transaction is committed and restarted after each slab's fittings
                        // are placed and before its void cuts; the same failure options are
                        // applied again so the restarted transaction keeps the preprocessor.
                        editTrans.SetFailureHandlingOptions(failOpt);


                        for (int i = 0; i <= builtInEleList.Count - 1; i++)
                        {
                            assemblyIds.Add(builtInEleList[i].Id);
                            // Every placed fitting cuts the slab, and its id is collected for the
                            // assembly.
                            InstanceVoidCutUtils.AddInstanceVoidCut(_doc, elem as FamilyInstance, builtInEleList[i]);
                        }

                        if (assemblyIds.Count > 0)
                        {
                            // The fittings join the assembly the slab already belongs to, such as
                            // the one CreateFloorSlabEvent creates.
                            AssemblyInstance assemblyInstance = _doc.GetElement(elem.AssemblyInstanceId) as AssemblyInstance;
                            assemblyInstance.AddMemberIds(assemblyIds);
                        }
                        
                    }
                }




                editTrans.Commit();
            }
        }

        /// <summary>
        /// Replaces the slab's BuiltInFitting list with one entry per placed point. Each entry
        /// holds the point's offset from the slab's insertion point, with Z ignored, converted from
        /// feet to millimetres and rounded. For example, a point 1 ft right of and 0.5 ft above pos
        /// gives X = 305 and Y = 152 (from 304.8 and 152.4).
        /// </summary>
        private string ModifyJsonStr(FloorSlabInfoData infoData, Dictionary<XYZ, string> builtInPts, XYZ pos)
        {
            List<BuiltInFittingInfoData> infoDatas = new List<BuiltInFittingInfoData>();
            
            foreach (KeyValuePair<XYZ,string> item in builtInPts)
            {
                XYZ temp = new XYZ(item.Key.X - pos.X, item.Key.Y - pos.Y, 0);
                BuiltInFittingInfoData data = new BuiltInFittingInfoData();
                // The item details are looked up in SqlHelper by fitting type name.
                data.BuiltInFittingItem = SqlHelper.GetBuiltInFittingItem(_frm, item.Value);
                data.X = Math.Round(RvTransform.Feet2MM( temp.X));
                data.Y = Math.Round(RvTransform.Feet2MM(temp.Y));
                infoDatas.Add(data);
            }
            infoData.BuiltInFitting = infoDatas;

            return JsonConvert.SerializeObject(infoData);
        }


        /// <summary>
        /// Keeps the level's points that lie strictly inside the rectangle starting at pos and
        /// extending Outline.Length along X and Outline.Width along Y, both converted from
        /// millimetres to feet; points on the border are excluded. For example, with pos at (0,0)
        /// and a 3048 × 1524 mm outline, X must be in (0,10) ft and Y in (0,5) ft.
        /// </summary>
        private Dictionary<XYZ, string> GetFloorslabBuiltIn(FloorSlabInfoData infoData, XYZ pos)
        {
            Dictionary<XYZ, string> builtInPts = new Dictionary<XYZ, string>();

            double width = RvTransform.MM2Feet(infoData.Outline.Width);
            double length = RvTransform.MM2Feet(infoData.Outline.Length);

            // The Dictionary indexer throws KeyNotFoundException if the slab's LocationLevel is
            // not a level present in the JSON.
            foreach (KeyValuePair<XYZ, string> item in _builtInData[infoData.LocationLevel])
            {
                if (pos.X< item.Key.X && pos.X + length >item.Key.X && pos.Y<item.Key.Y && pos.Y + width > item.Key.Y)
                {
                    builtInPts.Add(item.Key, item.Value);
                }
            }

            return builtInPts;
        }

        /// <summary>
        /// 构件插入预埋件
        /// </summary>
        public List<Element> CreateInstance(Element elem, Dictionary<XYZ, string> data)
        {
            List<Element> elemList = new List<Element>();
            foreach (KeyValuePair<XYZ, string> item in data)
            {
                XYZ lifHolePos = new XYZ(item.Key.X, item.Key.Y, 0);
                // Each fitting is requested at the point's X and Y with Z set to 0, passing
                // -BasisZ and BasisX to CreateInstanceOnFace; null results are left out of the
                // returned list.
                FamilyInstance instance = RvCreate.CreateInstanceOnFace(elem, _doc, item.Value, lifHolePos, -XYZ.BasisZ, XYZ.BasisX);//放置预埋件
                if (instance != null)
                {
                    elemList.Add(instance);
                }
            }
            return elemList;
        }
        
    }
}
