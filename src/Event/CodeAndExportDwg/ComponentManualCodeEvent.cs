/*
 * Assigns a user-chosen number to the slab held in GlobalElement and refreshes its text label.
 * EventExecute opens a transaction with a failures preprocessor. ComponentManualCode reads the
 * number, the weight flag and the PN number from the window JSON, rewrites the codes in the slab's
 * stored data, and then creates or updates the text instance inside the slab's assembly. The
 * transaction commits only when that method returns true; a slab outside any assembly returns
 * false, and everything is rolled back. GlobalElement must already be set, for example by the
 * single-modify selection.
 */
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using PCBIM.Model.JsonData;
using PCBIM.Helper.Public;
using System;
using static PCBIM.ExApp.Subscribe;
using PCBIM.Helper.Revit;
using System.Windows;
using static PCBIM.Helper.Revit.RvModify;
using static PCBIM.Helper.Revit.RvPublic;

namespace PCBIM.Event.CodeAndExportDwg
{
    internal class ComponentManualCodeEvent : BaseEvent
    {
        public override string EventName => "手动编号";

        protected override void EventExecute()
        {
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document doc = uiDoc.Document;

            using (Transaction tran = new Transaction(doc, EventName))
            {
                try
                {
                    tran.Start();
                    // The preprocessor is attached before any change, so failures raised at Commit
                    // go through it.
                    var failOpts = tran.GetFailureHandlingOptions();
                    failOpts.SetFailuresPreprocessor(new RvFailuresPreprocessor());
                    tran.SetFailureHandlingOptions(failOpts);

                    string jsonString = GlobalWnd.GetJsonString();
                    // The keys newCodeNum, isDisplayWeight and pnNum must all be present and the
                    // numbers parseable, or the exception rolls the transaction back.
                    // isDisplayWeight counts only when it is exactly "True".
                    if (ComponentManualCode(uiDoc, doc, jsonString))
                        tran.Commit();
                    else
                        tran.RollBack();
                }
                catch (Exception e)
                {
                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    tran.RollBack();
                }
            }
        }

        /// <summary>
        /// 构件手动编号函数
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="doc"></param>
        /// <param name="jsonString"></param>
        private bool ComponentManualCode(UIDocument uiDoc, Document doc, string jsonString)
        {
            //反序列化JSON字符串
            Dictionary<string, string> jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
            //获取编号个性化编号数
            int codeNum = int.Parse(jsonData["newCodeNum"]);
            //获取是否标重
            bool isWeight = jsonData["isDisplayWeight"].Equals("True") ? true : false;
            //获取该构件的PN号
            int pnNum = int.Parse(jsonData["pnNum"]);
            /*-----------------获取当前构件的数据-------------------------*/
            //获取构件参数值
            string jsonStr = RvModify.ReadDataInInstance(GlobalElement, FloorSlabPublic.SCHEMADATANAME);
            // Deserialization is done without a null check, so a slab with no stored data throws
            // and is rolled back.
            FloorSlabInfoData floorData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
            //为构件模型编号赋值
            floorData.Code.CodeNum = codeNum;
            //编号数不为空则存在编号
            string devCode = floorData.ComponentCode;
            // Only a null ComponentCode counts as uncoded; an empty string takes the else branch
            // and is treated as an existing code.
            if (devCode == null)
            {
                //写入编码数据
                floorData.ComponentCode = floorData.Code.CodePrifix + RvPublic.FormatNumb2Str(floorData.Code.CodeNum, 3);
                // For an uncoded slab, ComponentCode becomes the code prefix plus the number. The
                // SN and PN below reuse the project, building, slab-type and level parts.
                string numb1 = floorData.ProjectInfo.ProjectCode;
                string numb2 = FormatStr2Str(floorData.ProjectInfo.BuildingNum, 3);
                string numb3 = floorData.FloorSlabType.Code;
                // Every "F" is stripped from the level name before formatting, so "3F" becomes
                // "3".
                string numb5 = FormatStr2Str(floorData.LocationLevel.Replace("F", ""), 2);
                // The SN is laid out as "S", project code, building number, slab-type code, level
                // number and then the manual number.
                floorData.SnCodeNum = "S" + numb1 + numb2 + numb3 + numb5 + RvPublic.FormatNumb2Str(codeNum, 3);
                // The PN drops the "S" and the level and ends with pnNum instead of the manual
                // number. Slabs with equal pnNum can therefore share a PN across levels. numb2 is
                // formatted a second time.
                floorData.PnCodeNum = numb1 + FormatStr2Str(numb2, 3) + numb3 + RvPublic.FormatNumb2Str(pnNum, 3);
            }
            else
            {
                //存在则更改编号数
                devCode = devCode.Substring(0, devCode.Length - 3) + RvPublic.FormatNumb2Str(codeNum, 3);
                floorData.ComponentCode = devCode;
                string snCode = floorData.SnCodeNum;
                //更改楼板生产编号
                snCode = snCode.Substring(0, snCode.Length - 3) + RvPublic.FormatNumb2Str(codeNum, 3);
                floorData.SnCodeNum = snCode;
            }

            //创建Mark对象
            Element markElem = null;
            //获取当前构件所在的部件ID
            ElementId assemblyId = GlobalElement.AssemblyInstanceId;
            // Returning false here rolls back the code changes made above, together with the rest
            // of the transaction.
            if (assemblyId == ElementId.InvalidElementId)
            {
                MessageBox.Show("楼板所属部件ID为空!");
                return false;
            }
            AssemblyInstance elemAssembly = doc.GetElement(assemblyId) as AssemblyInstance;
            //获取构件部件里的所有模型构件
            ICollection<ElementId> elemIds = elemAssembly.GetMemberIds();
            // The first assembly member whose name equals the text family symbol name is taken as
            // the label.
            foreach (ElementId elemId in elemIds)
            {
                Element elem = doc.GetElement(elemId);
                if (FamilySymbolName.PCTEXT.Equals(elem.Name))
                {
                    markElem = elem;
                    break;
                }
            }
            //判断当前部件族实例中是否有添加文字族实例
            if (markElem == null)
            {
                //修改文字内容，添加构件部件族实例
                string markContext = floorData.ComponentCode;
                // With weight shown, the label gains a second line; for example, a volume of 2
                // gives 5, printed as "5t".
                if (isWeight)
                {
                    //获取构件体积，并以C30混凝土密度值2.5换算得到构件重
                    double concreteWeight = RvModify.GetElemVolume(GlobalElement) * 2.5;
                    markContext = markContext + "\n" + Math.Round(concreteWeight, 2).ToString() + "t";
                }
                //获取构件面中点
                XYZ pmPt = RvPublic.GetBoundingBoxCenter(doc, GlobalElement);
                //创建族实例
                FamilyInstance curPcText = RvCreate.CreateInstanceOnFace(GlobalElement, doc, "PC文字", pmPt, XYZ.BasisZ, -XYZ.BasisX);
                //设置参数值
                SetParameterValue(curPcText, "文字内容", markContext);
                //设置构件类型
                SetParameterValue(curPcText, "所属构件类型", floorData.FloorSlabType.Name);
                // The new label is rotated by -90 degrees about a vertical axis through its
                // placement point, then added to the slab's assembly.
                ElementTransformUtils.RotateElement(doc, curPcText.Id, Line.CreateBound(pmPt, new XYZ(pmPt.X, pmPt.Y, pmPt.Z + 10)), RvTransform.Angle2Rad(-90));
                RvCreate.AddInAssemblyInstance(doc, GlobalElement, curPcText);
            }
            else
            {
                //修改文字内容
                string markContext = floorData.ComponentCode;
                if (isWeight)
                {
                    //获取构件体积，并以C30混凝土密度值2.5换算得到构件重
                    double concreteWeight = RvModify.GetElemVolume(GlobalElement) * 2.5;
                    markContext = markContext + "\n" + Math.Round(concreteWeight, 2).ToString() + "t";
                }
                // An existing label only has its text replaced; its type parameter, position and
                // rotation are kept.
                SetParameterValue(markElem, "文字内容", markContext);
            }
            //构件参数值
            WriteDataInInstance(GlobalElement, JsonConvert.SerializeObject(floorData), FloorSlabPublic.SCHEMADATANAME);

            return true;
        }
    }
}
