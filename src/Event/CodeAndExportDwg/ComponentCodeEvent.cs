/*
 * Numbers the slabs of one type, floor by floor, using settings from the shared window's JSON.
 * Slabs are assigned to the standard floors whose elevation they lie near. On each floor they are
 * sorted into rows from high Y to low Y and left to right within a row, and numbering restarts at
 * the input code number on every floor. Each numbered slab gets a new PC text showing its code
 * (optionally with a weight), and its record gets the component, SN and PN codes. Old texts of the
 * type are deleted first, and everything runs in one transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Factory;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static PCBIM.ExApp.Subscribe;

namespace PCBIM.Event.CodeAndExportDwg {
    class ComponentCodeEvent : BaseEvent {
        /// <summary>
        /// These fields are set in EventExecute before ComponentCode runs, and every helper below
        /// reads them.
        /// </summary>
        private UIDocument _uiDoc;
        private Document _doc;
        private string _jsonString;

        public override string EventName {
            get {
                return "构件编码";
            }
        }

        protected override void EventExecute() {
            _uiDoc = _baseApp.ActiveUIDocument;
            _doc = _uiDoc.Document;
            using (Transaction trans = new Transaction(_doc, EventName)) {
                try {
                    trans.Start();
                    FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new RvFailuresPreprocessor());
                    trans.SetFailureHandlingOptions(failOpt);

                    _jsonString = GlobalWnd.GetJsonString();
                    ComponentCode();
                    trans.Commit();

                } catch (Exception e) {
                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    trans.RollBack();
                }
            }
        }
        private void ComponentCode() {
            Dictionary<string, List<Element>> standardFloorElementDic = GetComponent();
            // Without any floor marked as standard there is nothing to number, so nothing is
            // deleted either.
            if (standardFloorElementDic.Count == 0) {
                MessageBox.Show("请设置标准层");
                return;
            }
            // Old texts are removed before numbering so each slab ends up with a single label.
            DeleteCode();
            List<List<Element>> storedElementLists = ComponentSort(standardFloorElementDic);
            CodeAndSetPara(storedElementLists);
            MessageBox.Show("构件编号完成");
        }

        private void DeleteCode() {
            List<Element> elems = RvPublic.GetElementsFromDoc(_doc, "PC文字");
            if (elems.Count != 0) {
                foreach (Element elem in elems) {
                    string selType = RvModify.GetParameters(elem, "所属构件类型");
                    string inputSelType = RvPublic.GetStringFromJsonString(_jsonString, "selType");
                    if (selType.Equals(inputSelType)) {
                        _doc.Delete(elem.Id);
                    }
                }
            }
        }

        //获取标准层的Z坐标与标准层下的所有构件
        private Dictionary<string, List<Element>> GetComponent() {
            Dictionary<string, double> standardFloorDic = new Dictionary<string, double>();
            Dictionary<string, List<Element>> standardFloorElementDic = new Dictionary<string, List<Element>>();

            Dictionary<string, string> inputParaDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(_jsonString);
            // "standardFloorInfo" is itself a JSON string nested inside the outer JSON, so it is
            // decoded a second time.
            List<Dictionary<string, string>> standardFloorInfo = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(inputParaDic["standardFloorInfo"]);
            foreach (Dictionary<string, string> floorInfo in standardFloorInfo) {
                // The flag must be exactly the string "true"; any other spelling leaves the floor
                // out.
                if (floorInfo["isstandardlayer"].Equals("true")) {
                    string floorNo = floorInfo["floorno"];
                    string elevation = floorInfo["elevation"];
                    // A repeated floor number makes Add throw, which rolls the transaction back.
                    standardFloorDic.Add(floorNo, double.Parse(elevation));
                    standardFloorElementDic.Add(floorNo, new List<Element>());
                }
            }
            List<Element> floorSlabs = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB);
            foreach (Element elem in floorSlabs) {
                XYZ pos = ((LocationPoint)elem.Location).Point;
                // Slab Z is converted from feet to millimetres and rounded.
                double elemZ = Math.Round(RvTransform.Feet2MM(pos.Z));
                foreach (KeyValuePair<string, double> pair in standardFloorDic) {
                    double standardFloorEle = pair.Value;

                    // Elevation is scaled by 1000 and matched within 600 either way: an elevation
                    // of 3 matches slabs from Z 2400 to 3600. The first matching floor takes the
                    // slab, and slabs matching no floor are never numbered.
                    if (elemZ >= standardFloorEle * 1000 - 600 && elemZ <= standardFloorEle * 1000 + 600) {
                        List<Element> elements = standardFloorElementDic[pair.Key];
                        elements.Add(elem);
                        standardFloorElementDic[pair.Key] = elements;
                        break;
                    }
                }
            }
            return standardFloorElementDic;
        }

        //排序构件
        private List<List<Element>> ComponentSort(Dictionary<string, List<Element>> standardFloorElementDic) {
            List<List<Element>> storedElementLists = new List<List<Element>>();

            foreach (KeyValuePair<string, List<Element>> pair in standardFloorElementDic) {
                //按y值从大到小分组的构件，Key为该组的y值，Value为含有相近y值的list 数组
                Dictionary<double, List<Element>> sortedDic = new Dictionary<double, List<Element>>();

                List<Element> elementLists = pair.Value;
                if (elementLists.Count == 0) {
                    continue;
                }
                //按y值排序数组里的元素
                for (int i = 0; i < elementLists.Count; i++) {
                    for (int j = 0; j < elementLists.Count - i - 1; j++) {
                        XYZ nowPos = RvPublic.GetBoundingBoxCenter(_doc, elementLists[j]);
                        XYZ nextPos = RvPublic.GetBoundingBoxCenter(_doc, elementLists[j + 1]);
                        if (nowPos.Y > nextPos.Y) {
                            Element tempElem = elementLists[j];
                            elementLists[j] = elementLists[j + 1];
                            elementLists[j + 1] = tempElem;
                        }
                    }
                }

                //排序y值相近的构件（X值也仅作参考）
                double minY = RvPublic.GetBoundingBoxCenter(_doc, elementLists[elementLists.Count - 1]).Y;
                sortedDic.Add(minY, new List<Element>());
                // A slab joins the current row if its Y is within 300 mm of the row's first slab
                // (the key); otherwise it opens a new row. With centers at 10000, 9800 and 9000
                // mm, the first two form one row and the third starts another.
                for (int i = elementLists.Count - 1; i >= 0; i--) {
                    XYZ nowPos = RvPublic.GetBoundingBoxCenter(_doc, elementLists[i]);
                    if (!(RvTransform.Feet2MM(nowPos.Y) >= (RvTransform.Feet2MM(minY) - 300)
                          && RvTransform.Feet2MM(nowPos.Y) <= (RvTransform.Feet2MM(minY) + 300))) {
                        minY = nowPos.Y;
                        sortedDic.Add(minY, new List<Element>());
                    }
                    sortedDic[minY].Add(elementLists[i]);
                }

                //与标准层进行组合，即组合sortedDic的各的List<Element>
                List<Element> storedElementList = new List<Element>();
                foreach (KeyValuePair<double, List<Element>> nearYPair in sortedDic) {
                    List<Element> nearXList = nearYPair.Value;
                    // Rows with several slabs are sorted by center X, ascending, so a row is
                    // numbered left to right.
                    if (nearXList.Count > 1) {
                        for (int i = 0; i < nearXList.Count; i++) {
                            for (int j = 0; j < nearXList.Count - i - 1; j++) {
                                XYZ nowPos = RvPublic.GetBoundingBoxCenter(_doc, nearXList[j]);
                                XYZ nextPos = RvPublic.GetBoundingBoxCenter(_doc, nearXList[j + 1]);
                                if (nowPos.X > nextPos.X) {
                                    Element tempElem = nearXList[j];
                                    nearXList[j] = nearXList[j + 1];
                                    nearXList[j + 1] = tempElem;
                                }
                            }
                        }
                        foreach (Element elem in nearXList) {
                            storedElementList.Add(elem);
                        }
                    } else {
                        storedElementList.Add(nearXList.FirstOrDefault());
                    }
                }
                storedElementLists.Add(storedElementList);
            }
            return storedElementLists;
        }

        //为构件编号并记录信息
        private void CodeAndSetPara(List<List<Element>> elemLists) {
            string dropText = RvPublic.GetStringFromJsonString(_jsonString, "codePrifix");
            // "codeNum" must parse as an integer, or the parse throws and everything is rolled
            // back.
            int nowCodeNum = int.Parse(RvPublic.GetStringFromJsonString(_jsonString, "codeNum"));
            int partNum = 0;
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            foreach (List<Element> storedElementList in elemLists) {
                int tempCodeNum = nowCodeNum;
                foreach (Element elem in storedElementList) {
                    string jsonString = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                    // Slabs without a record or of another type are skipped and use up no number.
                    if (!String.IsNullOrEmpty(jsonString)) {
                        FloorSlabInfoData dataObj = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonString);

                        //restore the data
                        string floorSlabType = dataObj.FloorSlabType.Name;
                        string floorSlabCode = JsonConvert.SerializeObject(dataObj.Code);
                        string inputFloorSlabType = RvPublic.GetStringFromJsonString(_jsonString, "selType");

                        //判断所选构件的类型是否一致
                        if (floorSlabType.Equals(inputFloorSlabType)) {

                            //为构件编号
                            string componentCode = dropText + RvPublic.FormatNumb2Str(tempCodeNum, 3);

                            //是否显示重量
                            if (RvPublic.GetBooleanFromJsonString(_jsonString, "isDisplayWeight")) {
                                // The weight shown is the element volume from GetElemVolume times
                                // 2.5, rounded to two decimals and suffixed with t.
                                double tempWeight = RvModify.GetElemVolume(elem) * 2.5;
                                componentCode = componentCode + "\n" + Math.Round(tempWeight, 2) + "t";
                            }

                            //为构件生成PC文字，并以此为准
                            XYZ tempPos = RvPublic.GetBoundingBoxCenter(_doc, elem);
                            FamilyInstance pcTextElem =
                                RvCreate.CreateInstanceOnFace(elem, _doc, "PC文字",
                                    tempPos, XYZ.BasisZ, -XYZ.BasisX);
                            RvModify.SetParameterValue(pcTextElem, "文字内容", componentCode);
                            RvModify.SetParameterValue(pcTextElem, "所属构件类型", inputFloorSlabType);
                            Line axis = Autodesk.Revit.DB.Line.CreateBound(tempPos, new XYZ(tempPos.X, tempPos.Y, tempPos.Z + 10));
                            double angle = ((LocationPoint)elem.Location).Rotation;
                            // Rotating by -90 degrees plus the slab's own rotation about a
                            // vertical axis through the center keeps the label aligned with the
                            // slab.
                            ElementTransformUtils.RotateElement(_doc, pcTextElem.Id, axis, RvTransform.Angle2Rad(-90) + angle);
                            // Putting the text in the slab's assembly keeps the label with its
                            // slab.
                            RvCreate.AddInAssemblyInstance(_doc, elem, pcTextElem);

                            //生成sn编号和pn编号
                            string projectCode = RvPublic.GetStringFromJsonString(_jsonString, "projectCode");  //项目代码
                            string buildingNum = RvPublic.GetStringFromJsonString(_jsonString, "buildingNum");  //楼号
                            string typeCode = RvPublic.GetStringFromJsonString(_jsonString, "typeCode");  //类型代码
                            // Level names have every "F" removed to give the level part of the SN
                            // code.
                            string levelNum = ((Level)_doc.GetElement(elem.LevelId)).Name.Replace("F", "");
                            // SN code is "S", project code, building number, type code, level and
                            // the code number, each piece formatted by the helpers to the widths
                            // given.
                            string snCodeNum = "S" + projectCode + RvPublic.FormatStr2Str(buildingNum, 3) + typeCode +
                                               RvPublic.FormatStr2Str(levelNum, 2) +
                                               RvPublic.FormatNumb2Str(tempCodeNum, 3);
                            string pnCodeNum = "";
                            // Slabs in common mode share one part code; the code block is not in
                            // the key, so slabs differing only in numbering still match.
                            string floorSlabJsonString = RvPublic.GetCommonModeString(dataObj);

                            //相同的构件PN码相同
                            if (!tempDic.ContainsKey(floorSlabJsonString)) {
                                partNum = partNum + 1;
                                pnCodeNum = projectCode + RvPublic.FormatStr2Str(buildingNum, 3) + typeCode +
                                            RvPublic.FormatNumb2Str(partNum, 3);
                                tempDic.Add(floorSlabJsonString, pnCodeNum);
                            } else {
                                pnCodeNum = tempDic[floorSlabJsonString];
                            }

                            //记录信息
                            dataObj.Code.CodeNum = tempCodeNum;
                            // Stored component code omits the weight line that the text may show.
                            dataObj.ComponentCode = dropText + RvPublic.FormatNumb2Str(tempCodeNum, 3);
                            dataObj.SnCodeNum = snCodeNum;
                            dataObj.PnCodeNum = pnCodeNum;
                            RvModify.WriteDataInInstance(elem, JsonConvert.SerializeObject(dataObj), FloorSlabPublic.SCHEMADATANAME);
                            // Numbers advance only for slabs that were actually numbered.
                            tempCodeNum++;
                        }
                    }
                }
            }
        }
    }
}
