/*
 * Exports precast floor slab data from the open Revit model into BOM database tables, after the
 * user confirms that old records will be overwritten. EventExecute reads the selection tree from
 * the global window as JSON and runs UploadFloorSlabData inside a Revit transaction. That method
 * first collects the checked slab elements per type (the first 30% of the progress bar) and queues
 * deletes of their old rows. It then builds component, fitting and rebar rows from each element's
 * stored FloorSlabInfoData (the other 70%). Only after every row is built do the queued deletes
 * run, followed by BatchUploadData. The GetBom* helpers group identical holes, fittings, trusses
 * and rebar shapes into one row each, counting them in Num and Quantity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Common;
using PCBIM.Model.DataUpload;
using PCBIM.Model.JsonData;
using PCBIM.UI.Public;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using altelor.pcbim;

namespace PCBIM.Event.Bom
{
    /// <summary>
    /// 数据上传
    /// </summary>
    class DataUploadEvent : BaseEvent
    {
        /// <summary>
        /// Selection JSON taken from the global window at the start of each run;
        /// UploadFloorSlabData deserializes it as a map from type key to a list of
        /// PropertyNodeItem, and only items with IsChecked set are exported.
        /// </summary>
        private string _jsonString;

        public override string EventName
        {
            get
            {
                return "数据上传";
            }
        }

        /// <summary>
        /// Matches the signature of DependencyObject.SetValue, so the progress bar's SetValue can
        /// be passed to Dispatcher.Invoke with the property and the new value.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);

        /// <summary>
        /// Both set at the start of EventExecute; GetBomComponent reads _doc to resolve level
        /// names, so the helpers must only run after that.
        /// </summary>
        private UIDocument _uiDoc;
        private Document _doc;

        /// <summary>
        /// Runs the whole export on the calling thread. Any exception from reading the JSON,
        /// building rows or the SQL calls ends up in the catch, which shows the stack trace and
        /// rolls back the Revit transaction.
        /// </summary>
        protected override void EventExecute()
        {
            _uiDoc = _baseApp.ActiveUIDocument;
            _doc = _uiDoc.Document;
            frmBase frmBase = new frmBase();

            // Anything but OK aborts before a transaction is opened, so cancelling leaves both the
            // model and the database untouched.
            MessageBoxResult result = MessageBox.Show("此操作会覆盖历史数据,是否继续?", "提示", MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
            {
                return;
            }
            // The transaction is committed even when UploadFloorSlabData returns early because the
            // project info is missing.
            using (Transaction ts = new Transaction(_doc, EventName))
            {
                try
                {
                    ts.Start();
                    // Read inside the try, so a failing read is reported and rolled back like any
                    // other error.
                    _jsonString = PCBIM.ExApp.Subscribe.GlobalWnd.GetJsonString();
                    UploadFloorSlabData(frmBase);
                    ts.Commit();
                }
                catch (Exception ex)
                {
                    // Shows the stack trace rather than the message text.
                    MessageBox.Show(EventName + "\n" +　ex.StackTrace);
                    ts.RollBack();
                }
            }
        }

        private void UploadFloorSlabData(frmBase frmBase)
        {
            // projectCode and buildingNo only feed the queued component deletes; the uploaded rows
            // take their project fields from each element's own FloorSlabInfoData.
            String projectCode = "";
            String buildingNo = "";
            // The ProjectInfo global parameter must hold a JSON object of strings.
            string projectInfo = RvModify.GetGlobalParameterValue(_doc, "ProjectInfo");
            if (!string.IsNullOrEmpty(projectInfo))
            {
                // Both keys must be present; a missing key throws KeyNotFoundException, which
                // reaches the catch in EventExecute.
                Dictionary<String, String> projectInfoDic = JsonConvert.DeserializeObject<Dictionary<String, String>>(projectInfo);
                projectCode = projectInfoDic["projectCode"];
                buildingNo = projectInfoDic["buildingNo"];
            }
            else
            {
                // Returns before any element is read or any row is deleted.
                MessageBox.Show("项目信息参数获取失败！");
                return;
            }
            // Keys are type names; each value lists the family entries under that type, matched to
            // elements by item.Name.
            Dictionary<string, ObservableCollection<PropertyNodeItem>> jsonValueCollection = JsonConvert.DeserializeObject<Dictionary<String, ObservableCollection<PropertyNodeItem>>>(_jsonString);
            ProcessBarWnd processbar = new ProcessBarWnd("", "进度");
            processbar.Show();
            processbar.ProgressBar.Maximum = 100;
            processbar.ProgressBar.Value = 0;

            // Calling SetValue through Dispatcher.Invoke at Background priority makes the
            // dispatcher first handle the queued work of higher priority, such as rendering, so
            // the bar repaints even though the loops run on the UI thread.
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(processbar.ProgressBar.SetValue);
            //计算总数---方便进度条
            int sum = 0;
            // Counts checked items across all types so the first pass can spread 30 percentage
            // points evenly over them.
            foreach (KeyValuePair<string, ObservableCollection<PropertyNodeItem>> keyJsonValue in jsonValueCollection)
            {
                string types = keyJsonValue.Key;
                string code = SqlHelper.GetTypeCode(frmBase, types);
                ObservableCollection<PropertyNodeItem> subListPro = keyJsonValue.Value;
                foreach (var item in subListPro)
                {
                    if (item.IsChecked)
                    {
                        sum++;
                    }
                }
            }
            //获取选择族的数据
            List<Element> floorSlabs = new List<Element>(); //最终上传的楼板
            // Each checked item queues two deletes. Each lambda captures that iteration's item,
            // code and its own pnCodesTemp list, so the deferred calls still see the right values
            // when they run later.
            List<Action> oldRowDeletes = new List<Action>();
            // Example: three checked items give an increment of 10, so the bar reaches 30 after
            // the first pass.
            double increment = 30d / sum;
            double processNum = 0;
            foreach (KeyValuePair<string, ObservableCollection<PropertyNodeItem>> keyJsonValue in jsonValueCollection)
            {
                string types = keyJsonValue.Key;
                string code = SqlHelper.GetTypeCode(frmBase, types);
                ObservableCollection<PropertyNodeItem> subListPro = keyJsonValue.Value;
                foreach (var item in subListPro)
                {
                    if (item.IsChecked)
                    {
                        // Advances before the item is processed, so the bar shows the item's share
                        // as soon as the item starts.
                        processNum = processNum + increment;                                                   //进度条进度
                        List<string> pnCodesTemp = new List<string>(); //缓存当前族上传的pncode，为了清除钢筋，吊环数据
                        // Filters the document for floor slab family instances with this item's
                        // name under this type.
                        List<Element> filterElements = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB, item.Name, types);
                        foreach (Element elem in filterElements)
                        {
                            // Only used to gather the PnCodes whose fitting and rebar rows must be
                            // deleted; the row data itself is read again, as JSON, in the second
                            // pass.
                            FloorSlabInfoData floorSlabInfoData = RvPublic.GetFloorSlabInfoData(elem);
                            string pnCode = floorSlabInfoData.PnCodeNum;
                            if (!string.IsNullOrEmpty(pnCode))
                            {
                                // Keeps each PnCode once per item, so the delete call gets a list
                                // without repeats.
                                if (!pnCodesTemp.Contains(pnCode))
                                {
                                    pnCodesTemp.Add(pnCode);
                                }
                            }
                        }
                        // Every filtered element is kept, including those whose PnCode is empty;
                        // the second pass decides which of them produce rows.
                        floorSlabs.AddRange(filterElements);
                        #region 进度条

                        processbar.Dispatcher.Invoke(updatePbDelegate,
                                        DispatcherPriority.Background,
                                        RangeBase.ValueProperty, Convert.ToDouble(processNum));
                        // Pauses the thread for half a second per checked item, so this pass takes
                        // at least sum × 0.5 seconds.
                        System.Threading.Thread.Sleep(500);
                        #endregion
                        // 构件信息删除
                        oldRowDeletes.Add(() => SqlHelper.BatchDeleteBomComponent(frmBase, projectCode, buildingNo, item.Name, code));
                        // Old rows for the type's component records and for every PnCode found are
                        // deleted only once all new rows are built, just before the upload.
                        oldRowDeletes.Add(() => SqlHelper.BatchDeleteBomBuiltInFittingAndRebar(frmBase, pnCodesTemp));
                    }
                }
            }
            // Both material lists are loaded once and reused for every element; the rebar list is
            // searched by grade and diameter in GetRebarMaterialInfo.
            List<Dictionary<String, string>> rebarMaterialInfo = SqlHelper.GetRebarMaterialInfo(frmBase);
            List<Dictionary<String, string>> trussMaterialInfo = SqlHelper.GetTrussMaterialInfo(frmBase, null);
            List<BomComponent> bomComponents = new List<BomComponent>();
            List<BomBuiltInFitting> bomBuiltInFittings = new List<BomBuiltInFitting>();
            List<BomRebar> bomRebars = new List<BomRebar>();
            // PnCodes whose fitting and rebar rows have already been built in this run.
            List<string> allPnCodes = new List<string>();

            // Example: 14 slabs give 5 per element, so the bar goes from 30 to 100 over this pass.
            increment = 70d / floorSlabs.Count;
            foreach (Element elem in floorSlabs)
            {
                #region 进度条

                processNum = processNum + increment;                                                   //进度条进度
                processbar.Dispatcher.Invoke(updatePbDelegate,
                                DispatcherPriority.Background,
                                RangeBase.ValueProperty, Convert.ToDouble(processNum));
                #endregion
                // Reads the JSON stored on the element under the floor slab schema and turns it
                // back into FloorSlabInfoData.
                String outerJsonString = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                FloorSlabInfoData floorSlabInfoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(outerJsonString);
                // Elements without a ComponentCode get no rows. Their old records are still
                // deleted before the upload.
                if (string.IsNullOrEmpty(floorSlabInfoData.ComponentCode))
                {
                    continue;
                }
                // Each element with a ComponentCode gets its own component row, even when it
                // shares a PnCode with another element.
                bomComponents.Add(GetBomComponent(floorSlabInfoData, elem));
                string pnCode = floorSlabInfoData.PnCodeNum;
                // Elements with the same PnCode share one set of fitting and rebar rows, built
                // from the first such element met. Example: four slabs with one PnCode give four
                // component rows but one set of fitting and rebar rows.
                if (!allPnCodes.Contains(pnCode))
                {
                    allPnCodes.Add(pnCode);
                    bomBuiltInFittings.AddRange(GetBomBuiltInFitting(frmBase, floorSlabInfoData, trussMaterialInfo));
                    bomRebars.AddRange(GetBomRebar(floorSlabInfoData, rebarMaterialInfo));
                }
            }
            System.Threading.Thread.Sleep(500);
            // The deletes run here, after all row building that can throw has finished, so an
            // error while building rows leaves the old database rows in place. Errors from the
            // deletes themselves or from the upload still reach the catch in EventExecute.
            oldRowDeletes.ForEach(delete => delete());
            // 批量上传数据
            if (BatchUploadData(frmBase, bomComponents, bomBuiltInFittings, bomRebars))
            {
                MessageBox.Show("构件信息上传成功");
            }
            else
            {
                MessageBox.Show("构件信息上传失败");
            }
            // Reached after the result message has been closed, so the bar stays open while the
            // message is shown.
            processbar.Close();
        }

        // 构件信息 BOM_COMPONENT
        private BomComponent GetBomComponent(FloorSlabInfoData floorSlabInfoData, Element elem)
        {
            // Maps one slab element to a component row. Most fields are copied from the stored
            // FloorSlabInfoData; weight, volumes and net area come from RvModify helpers.
            BomComponent bomComponent = new BomComponent();
            bomComponent.SnCode = floorSlabInfoData.SnCodeNum;
            bomComponent.PnCode = floorSlabInfoData.PnCodeNum;
            bomComponent.ComponentCode = floorSlabInfoData.ComponentCode;
            bomComponent.ProjectCode = floorSlabInfoData.ProjectInfo.ProjectCode;
            bomComponent.ProjectName = floorSlabInfoData.ProjectInfo.ProjectName;
            bomComponent.BuildingNum = floorSlabInfoData.ProjectInfo.BuildingNum;
            bomComponent.ProjectId = floorSlabInfoData.ProjectInfo.ProjectId;
            // Resolves the element's level through _doc and stores its name, so the element needs
            // a level that GetElement can return.
            bomComponent.LayerNum = _doc.GetElement(elem.LevelId).Name;
            bomComponent.TypeCode = floorSlabInfoData.FloorSlabType.Code;
            bomComponent.Name = floorSlabInfoData.FloorSlabType.Name;
            bomComponent.Length = floorSlabInfoData.Outline.Length;
            bomComponent.Width = floorSlabInfoData.Outline.Width;
            bomComponent.Thickness = floorSlabInfoData.Outline.PrefabricateThickness;
            bomComponent.Weight = RvModify.GetElemWeight(elem);
            bomComponent.Volume = RvModify.GetElemVolume(elem);
            bomComponent.NetVolume = RvModify.GetElemNetVolume(elem);
            bomComponent.NetArea = RvModify.GetElemNetArea(floorSlabInfoData);
            // Local time, year first, 24-hour clock; the same format is used for the fitting and
            // rebar rows.
            bomComponent.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            bomComponent.Version = 1;
            // Parses the element id's string form back into a number for the RevitId column.
            bomComponent.RevitId = long.Parse(elem.Id.ToString());
            return bomComponent;
        }

        // 配套件信息 BOM_BUILT_IN_FITTING
        private List<BomBuiltInFitting> GetBomBuiltInFitting(frmBase frmBase, FloorSlabInfoData floorSlabInfoData, List<Dictionary<String, string>> trussMaterialInfo)
        {
            // Builds the fitting rows for one PnCode in five groups: rectangular holes, circular
            // holes, built-in fittings, hoist points and truss girders. Each group folds repeats
            // into one row by incrementing Num and Quantity.
            List<BomBuiltInFitting> bomBuiltInFittings = new List<BomBuiltInFitting>();
            // A single flag shared by every loop below; each loop resets it to false at the end of
            // each pass, so one match never carries over to the next item.
            bool isExistBuiltInFitting = false;
            string pnCode = floorSlabInfoData.PnCodeNum;
            string createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int version = 1;
            string projId = floorSlabInfoData.ProjectInfo.ProjectId;
            // 矩形洞
            foreach (HoleInfoData rectangleHole in floorSlabInfoData.Holes.RectangleHoles)
            {
                BomBuiltInFitting item = new BomBuiltInFitting();
                item.PnCode = pnCode;
                item.MaterialCode = "101189900000";
                item.Name = "洞缺槽";
                item.Specification = "洞缺槽";
                item.Unit = "立方米";
                item.Type = "洞缺槽";
                item.Classification = "其他预埋件";
                item.Size = "";
                item.CreateTime = createTime;
                item.Version = version;
                item.ProjectId = projId;

                // Width and depth are the rounded absolute differences of the hole's corner
                // coordinates.
                double x = Math.Round(Math.Abs(rectangleHole.X2 - rectangleHole.X1));
                double y = Math.Round(Math.Abs(rectangleHole.Y2 - rectangleHole.Y1));
                // Example: X1 100, X2 400, Y1 0, Y2 250 with a thickness of 60 gives the size
                // "300x250x60"; a later hole with the same size string only increments the first
                // row.
                item.Size = x.ToString() + "x" + y.ToString() + "x" + floorSlabInfoData.Outline.PrefabricateThickness.ToString();
                // Scans every row built so far, not only holes, and stops at the first row whose
                // Size string matches.
                foreach (BomBuiltInFitting bomBuiltInFitting in bomBuiltInFittings)
                {
                    if (bomBuiltInFitting.Size.Equals(item.Size))
                    {
                        bomBuiltInFitting.Num++;
                        bomBuiltInFitting.Quantity++; ;
                        isExistBuiltInFitting = true;
                        break;
                    }
                }
                if (!isExistBuiltInFitting)
                {
                    item.Num = 1;
                    item.Quantity = 1;
                    bomBuiltInFittings.Add(item);
                }
                // Reset so the next hole starts unmatched.
                isExistBuiltInFitting = false;
            }
            // 圆形洞
            foreach (HoleInfoData circleHole in floorSlabInfoData.Holes.CircleHoles)
            {
                BomBuiltInFitting item = new BomBuiltInFitting();
                item.PnCode = pnCode;
                item.MaterialCode = "101189900000";
                item.Name = "洞缺槽";
                item.Specification = "洞缺槽";
                item.Unit = "立方米";
                item.Type = "洞缺槽";
                item.Classification = "其他预埋件";
                item.CreateTime = createTime;
                item.Version = version;
                item.ProjectId = projId;

                // The rounded X span is doubled. Example: X1 0 and X2 50 give D100, and with
                // thickness 60 the size is "D100x60". The D prefix keeps circle sizes from
                // matching rectangle sizes.
                double diameter = Math.Round(Math.Abs(circleHole.X2 - circleHole.X1)) * 2;
                item.Size = "D" + diameter.ToString() + "x" + floorSlabInfoData.Outline.PrefabricateThickness.ToString();
                foreach (BomBuiltInFitting bomBuiltInFitting in bomBuiltInFittings)
                {
                    if (bomBuiltInFitting.Size.Equals(item.Size))
                    {
                        bomBuiltInFitting.Num++;
                        bomBuiltInFitting.Quantity++;
                        isExistBuiltInFitting = true;
                        break;
                    }
                }
                if (!isExistBuiltInFitting)
                {
                    item.Num = 1;
                    item.Quantity = 1;
                    bomBuiltInFittings.Add(item);
                }
                isExistBuiltInFitting = false;
            }
            // 内置件
            foreach (BuiltInFittingInfoData builtInFitting in floorSlabInfoData.BuiltInFitting)
            {
                BomBuiltInFitting item = new BomBuiltInFitting();
                item.PnCode = pnCode;
                item.CreateTime = createTime;
                item.Version = version;
                item.ProjectId = projId;

                // Code, name, description, unit and label come from the fitting's stored catalogue
                // item rather than from fixed values.
                item.MaterialCode = builtInFitting.BuiltInFittingItem.MaterialCode;
                item.Name = builtInFitting.BuiltInFittingItem.MaterialName;
                item.Specification = builtInFitting.BuiltInFittingItem.MaterialDiscribe;
                item.Size = "";
                item.Unit = builtInFitting.BuiltInFittingItem.MaterialUnit;
                item.Type = builtInFitting.BuiltInFittingItem.LabelName;
                item.Classification = "耗料";
                // Built-in fittings are grouped by label (Type) together with material code, since
                // their Size is always empty.
                foreach (var bomBuiltInFitting in bomBuiltInFittings)
                {
                    if (bomBuiltInFitting.Type.Equals(item.Type) && bomBuiltInFitting.MaterialCode.Equals(item.MaterialCode))
                    {
                        bomBuiltInFitting.Num++;
                        bomBuiltInFitting.Quantity++;
                        isExistBuiltInFitting = true;
                        break;
                    }
                }
                if (!isExistBuiltInFitting)
                {
                    item.Num = 1;
                    item.Quantity = 1;
                    bomBuiltInFittings.Add(item);
                }
                isExistBuiltInFitting = false;
            }
            // 吊点
            if (floorSlabInfoData.Hoist.Type == HoistData.HoistType.HoistPoint)
            {
                // A single row covers every hoist point on the slab: Num and Quantity are both the
                // number of hoist points, and the reinforcement diameter is added to the Type
                // text.
                BomBuiltInFitting item = new BomBuiltInFitting();
                item.PnCode = pnCode;
                item.CreateTime = createTime;
                item.Version = version;
                item.ProjectId = projId;

                item.MaterialCode = "3000001";
                item.Name = "楼板吊点";
                item.Specification = "桁架楼板吊点";
                item.Size = "";
                item.Unit = "pcs";
                item.Type = "HPB300 " + floorSlabInfoData.Hoist.ReinforceRebarDiameter.ToString();
                item.Classification = "耗料";
                item.Num = floorSlabInfoData.Hoist.HoistPoints.Count;
                item.Quantity = floorSlabInfoData.Hoist.HoistPoints.Count;
                bomBuiltInFittings.Add(item);
            }

            // 桁架筋
            List<TrussTypeInfo> trussTypeInfos = SqlHelper.GetTrussTypeInfo(frmBase, null);
            // The truss type list is fetched again from the database on each call, which means
            // once for each distinct PnCode in the upload.
            foreach (TrussGeom trussGeom in floorSlabInfoData.TrussGeoms)
            {
                BomBuiltInFitting item = new BomBuiltInFitting();
                item.PnCode = pnCode;
                item.CreateTime = createTime;
                item.Version = version;
                item.ProjectId = projId;

                item.MaterialCode = "1010909";
                item.Name = "桁架筋";
                item.Unit = "千克";
                item.Classification = "半成品钢筋";
                string trussType = trussGeom.Grade;
                item.Type = trussType;
                // Girders are grouped by grade and length; Specification joins the two with a
                // comma.
                item.Specification = trussType + "," + trussGeom.Length;
                item.Size = trussGeom.Length.ToString();
                foreach (BomBuiltInFitting bomBuiltInFitting in bomBuiltInFittings)
                {
                    // For a matching girder Num counts pieces, while Quantity adds up their
                    // weights from GetTrussWeight.
                    if (bomBuiltInFitting.Type.Equals(trussType) && bomBuiltInFitting.Size.Equals(item.Size))
                    {
                        bomBuiltInFitting.Num++;
                        bomBuiltInFitting.Quantity += GetTrussWeight(trussTypeInfos, trussGeom);
                        isExistBuiltInFitting = true;
                        break;
                    }
                }
                if (!isExistBuiltInFitting)
                {
                    item.Num = 1;
                    // Quantity is in kilograms: one girder's here, and each later match adds its
                    // own.
                    item.Quantity = GetTrussWeight(trussTypeInfos, trussGeom);
                    bomBuiltInFittings.Add(item);
                }
                isExistBuiltInFitting = false;
            }
            return bomBuiltInFittings;
        }

        /// <summary>
        /// 计算桁架筋的实际重量（kg）
        /// </summary>
        /// <param name="trussTypeInfos"></param>
        /// <param name="trussGeom"></param>
        /// <returns></returns>
        private double GetTrussWeight(List<TrussTypeInfo> trussTypeInfos, TrussGeom trussGeom)
        {
            // Returns the first type whose Grade equals the girder's grade, as
            // RvTransform.MM2M(length, 2) × WeightPerMeter; a grade with no entry counts as 0.
            // Example: a length that converts to 2.4 with a WeightPerMeter of 1.5 gives 3.6.
            foreach (TrussTypeInfo trussTypeInfo in trussTypeInfos)
            {
                if (trussTypeInfo.Grade.Equals(trussGeom.Grade))
                {
                    return RvTransform.MM2M(trussGeom.Length, 2) * trussTypeInfo.WeightPerMeter;
                }
            }
            return 0;
        }

        // 钢筋信息 BOM_REBAR
        private List<BomRebar> GetBomRebar(FloorSlabInfoData floorSlabInfoData, List<Dictionary<String, string>> rebarMaterialInfo)
        {
            // Builds the rebar rows for one PnCode: one row per distinct grade and shape, plus one
            // row for hoist rings when the slab has them.
            List<BomRebar> bomRebars = new List<BomRebar>();                    //需要上传的钢筋总集合
            string pnCode = floorSlabInfoData.PnCodeNum;                        //构件编码
            string createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");   //上传时间
            int version = 1;                                                    //上传版本
            string projId = floorSlabInfoData.ProjectInfo.ProjectId;            //项目id
            List<RebarGeom> rebarGeoms = floorSlabInfoData.RebarGeoms;          //楼板里所有钢筋的集合
                                                                                //开始遍历钢筋
            foreach (RebarGeom rebarGeom in rebarGeoms)
            {
                // The shape string serves as the grouping key, so two rebars merge only when every
                // segment, angle and bend diameter in it is the same.
                string shapeDiscrible = GetRebarShapeDiscrible(rebarGeom);      //钢筋形状描述
                double len = rebarGeom.Length;
                // Weight is the per-unit weight for the diameter from WpfPublicHelper times the
                // converted length, rounded to 2 decimals.
                double weight = Math.Round(WpfPublicHelper.GetRebarWeight(rebarGeom.RebarDia) * RvTransform.MM2M(len, 3), 2);
                // Rebars of one grade with an identical shape string (diameter, segments, angles,
                // bend diameters, 2D or 3D) become one record. Later matches add to Num and their
                // weight to Quantity.
                List<BomRebar> sameGradeRebars = bomRebars.FindAll(r => r.Grade == rebarGeom.RebarGrade);
                if (IsExistShape(shapeDiscrible, sameGradeRebars))                    //如果之前已经出现过，则只需++；
                {
                    BomRebar bomRebar = GetBomRebarByShape(shapeDiscrible, sameGradeRebars);
                    bomRebar.Num++;
                    bomRebar.Quantity += weight;
                }
                else    //正常添加
                {
                    // Returns null when no material row has this grade and diameter; the indexers
                    // below then throw, which aborts the run before the old rows are deleted.
                    Dictionary<String, string> materinalInfoItem = GetRebarMaterialInfo(rebarMaterialInfo, rebarGeom.RebarGrade, rebarGeom.RebarDia);
                    BomRebar bomRebar = new BomRebar();
                    bomRebar.PnCode = pnCode;
                    bomRebar.MaterialCode = materinalInfoItem["materialCode"];
                    bomRebar.Name = materinalInfoItem["materialName"];
                    bomRebar.Specification = materinalInfoItem["materialSize"];
                    bomRebar.Unit = materinalInfoItem["measureUnit"];
                    bomRebar.Quantity = weight;
                    bomRebar.Num = 1;
                    // The merged row keeps the type, length and material of the first rebar of its
                    // shape; later matches only add to Num and Quantity.
                    bomRebar.Type = GetRebarType(rebarGeom.RebarType);
                    bomRebar.Classification = "钢筋";
                    bomRebar.Grade = rebarGeom.RebarGrade;
                    bomRebar.Diameter = rebarGeom.RebarDia;
                    bomRebar.Length = len;
                    bomRebar.PicturePath = "";
                    bomRebar.ShapeDiscrible = shapeDiscrible;
                    bomRebar.CreateTime = createTime;
                    bomRebar.Version = version;
                    bomRebar.ProjectId = projId;
                    bomRebars.Add(bomRebar);
                }
            }
            // 吊环 (a plain hoist point is listed with the fittings)
            if (floorSlabInfoData.Hoist.Type != HoistData.HoistType.None && floorSlabInfoData.Hoist.Type != HoistData.HoistType.HoistPoint)
            {
                // Only the three HoistRing types set diameter and length; any other type that
                // passes the test above keeps both at 0.
                int diameter = 0;   //直径
                int length = 0;     //单个吊环中间部分长度
                int width = 60;      //加强筋宽度

                // Height is the slab thickness minus 60 plus 91. Example: a 60 thick slab gives a
                // height of 91.
                int height = (int)floorSlabInfoData.Outline.PrefabricateThickness - 60 + 91;
                string grade = "HPB300";
                if (floorSlabInfoData.Hoist.Type == HoistData.HoistType.HoistRing_Φ8)
                {
                    diameter = 8;
                    length = 210;
                }
                else if (floorSlabInfoData.Hoist.Type == HoistData.HoistType.HoistRing_Φ10)
                {
                    diameter = 10;
                    length = 270;
                }
                else if (floorSlabInfoData.Hoist.Type == HoistData.HoistType.HoistRing_Φ12)
                {
                    diameter = 12;
                    length = 330;
                }
                // Two middle parts, the reinforcement width and two heights. Example: a Φ8 ring in
                // a 60 thick slab gives 210×2 + 60 + 91×2 = 662.
                int totalLen = length * 2 + width + height * 2;//单个吊环真实长度
                double weight = Math.Round(WpfPublicHelper.GetRebarWeight(diameter) * RvTransform.MM2M(totalLen, 3), 2);
                // Ring rows are always looked up as HPB300 with the ring's diameter.
                Dictionary<String, string> materinalInfoItem = GetRebarMaterialInfo(rebarMaterialInfo, grade, diameter);
                BomRebar bomRebar = new BomRebar();
                bomRebar.PnCode = pnCode;
                bomRebar.MaterialCode = materinalInfoItem["materialCode"];
                bomRebar.Name = materinalInfoItem["materialName"];
                bomRebar.Specification = materinalInfoItem["materialSize"];
                bomRebar.Unit = materinalInfoItem["measureUnit"];
                // Num is the number of hoist points and Quantity is the weight computed for one
                // ring of length totalLen.
                bomRebar.Num = floorSlabInfoData.Hoist.HoistPoints.Count;
                bomRebar.Quantity = weight;
                bomRebar.Type = "吊环";
                bomRebar.Classification = "钢筋";
                bomRebar.Grade = grade;
                bomRebar.Diameter = diameter;
                bomRebar.Length = totalLen;
                bomRebar.PicturePath = "";
                bomRebar.ShapeDiscrible = "吊环钢筋,C" + diameter;
                bomRebar.CreateTime = createTime;
                bomRebar.Version = version;
                bomRebar.ProjectId = projId;
                bomRebars.Add(bomRebar);
            }
            return bomRebars;
        }

        /// <summary>
        /// 获取钢筋形状描述字符串 -- 原来的 : 直8#5460(0,64)#542#5460(0,64)#2D；
        /// </summary>
        /// <param name="rebarGeom"></param>
        /// <returns></returns>
        private string GetRebarShapeDiscrible(RebarGeom rebarGeom)
        {
            // Builds "diameter#segments#segments reversed#2D or 3D". Each segment is a length, and
            // each bend is written as "(angle,bend diameter)". strRight receives every piece by
            // prepending, so it ends up as the same pieces in reverse order. Example: an 8 mm bar
            // with no hooks or bends whose end points are 5460 apart gives "8#5460#5460#2D".
            string grade = rebarGeom.RebarGrade;
            double diameter = rebarGeom.RebarDia;
            RebarExtendData rebarExtendData = rebarGeom.RebarExtendData;
            // Diameter rounded to one decimal; whole values print without decimals, so 8.0 becomes
            // "8".
            string shapeDiscribleStr = Math.Round(diameter, 1).ToString();
            string strRight = "";
            shapeDiscribleStr += "#";
            // Measured only along the bar's U or V direction between its first and last location
            // points.
            double rebarLength = GetRebarLengthByPts(rebarGeom.LocationPts.FirstOrDefault(), rebarGeom.LocationPts.LastOrDefault(), rebarGeom.RebarDir);
            if (rebarExtendData.RebarStartHook)
            {
                // The hook's extension length is resolved by WpfPublicHelper.ParseLengthContainsD
                // for this diameter.
                double extension = WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookLen, diameter);
                shapeDiscribleStr += extension.ToString();
                strRight = extension.ToString() + strRight;
                double hookDia = GetRebarHookDiameter(grade, diameter);
                shapeDiscribleStr += "(" + rebarExtendData.RebarStartHookAng.ToString() + ","
                    + hookDia.ToString() + ")";
                strRight = "(" + rebarExtendData.RebarStartHookAng.ToString() + ","
                    + hookDia.ToString() + ")" + strRight;
                // A start hook shortens the straight middle by the diameter plus half the bend
                // diameter. Example: HPB300 at 8 mm has a bend diameter of 20, so 18 is taken off.
                // The middle length itself is written by the end branch below.
                rebarLength = rebarLength - (diameter + hookDia / 2);
            }
            else if (rebarExtendData.RebarStartBend)
            {
                // A start bend writes three pieces: the anchorage length minus the sloped part, a
                // negative angle, then the sloped length and the positive angle. The middle length
                // is not reduced here.
                double bendStraight = GetBendStraightLen(rebarExtendData.RebarStartBendWidth, rebarExtendData.RebarStartBendHeight);
                shapeDiscribleStr += (rebarExtendData.RebarStartBendLaLen - bendStraight).ToString();
                strRight = (rebarExtendData.RebarStartBendLaLen - bendStraight).ToString() + strRight;
                double bendAng = GetBendAng(rebarExtendData.RebarStartBendWidth, rebarExtendData.RebarStartBendHeight);
                double hookDia = GetRebarHookDiameter(grade, diameter);
                shapeDiscribleStr += "(-" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")";
                strRight = "(-" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")" + strRight;
                shapeDiscribleStr += bendStraight.ToString();
                strRight = bendStraight.ToString() + strRight;
                shapeDiscribleStr += "(" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")";
                strRight = "(" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")" + strRight;
            }
            if (rebarExtendData.RebarEndHook)
            {
                // The end hook takes the same amount off the middle as the start hook did, and
                // writes the middle length before its own angle and extension.
                double hookDia = GetRebarHookDiameter(grade, diameter);
                rebarLength = rebarLength - (diameter + hookDia / 2);
                shapeDiscribleStr += (rebarLength).ToString();
                strRight = (rebarLength).ToString() + strRight;
                shapeDiscribleStr += "(" + rebarExtendData.RebarEndHookAng.ToString() + ","
                    + hookDia.ToString() + ")";
                strRight = "(" + rebarExtendData.RebarEndHookAng.ToString() + ","
                    + hookDia.ToString() + ")" + strRight;
                double extension = WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookLen, diameter);
                shapeDiscribleStr += extension.ToString();
                strRight = (extension).ToString() + strRight;
            }
            else if (rebarExtendData.RebarEndBend)
            {
                // An end bend mirrors the start bend: first the middle, then the positive angle,
                // the sloped length, the negative angle and finally the anchorage length minus the
                // slope.
                shapeDiscribleStr += (rebarLength).ToString();
                strRight = (rebarLength).ToString() + strRight;
                double bendAng = GetBendAng(rebarExtendData.RebarEndBendWidth, rebarExtendData.RebarEndBendHeight);
                double hookDia = GetRebarHookDiameter(grade, diameter);
                shapeDiscribleStr += "(" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")";
                strRight = "(" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")" + strRight;
                double bendStraight = GetBendStraightLen(rebarExtendData.RebarEndBendWidth, rebarExtendData.RebarEndBendHeight);
                shapeDiscribleStr += bendStraight.ToString();
                strRight = bendStraight.ToString() + strRight;
                shapeDiscribleStr += "(-" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")";
                strRight = "(-" + bendAng.ToString() + ","
                    + hookDia.ToString() + ")" + strRight;
                shapeDiscribleStr += (rebarExtendData.RebarEndBendLaLen - bendStraight).ToString();
                strRight = (rebarExtendData.RebarEndBendLaLen - bendStraight).ToString() + strRight;
            }
            else
            {
                // A bar with no end hook or bend just writes its remaining middle length.
                shapeDiscribleStr += (rebarLength).ToString();
                strRight = (rebarLength).ToString() + strRight;
            }
            // Appending the reversed pieces means a bar and its mirror image produce different
            // strings, so each orientation is counted in its own group.
            shapeDiscribleStr += "#" + strRight;
            // RebarMidBend is the only thing that marks the shape as 3D.
            if (rebarExtendData.RebarMidBend)
            {
                shapeDiscribleStr += "#3D";
            }
            else
            {
                shapeDiscribleStr += "#2D";
            }

            return shapeDiscribleStr;
        }

        /// <summary>
        /// 判断形状描述是否已经存在了
        /// </summary>
        /// <param name="shapeDiscribleStr"></param>
        /// <param name="bomRebars"></param>
        /// <returns></returns>
        private bool IsExistShape(string shapeDiscribleStr, List<BomRebar> bomRebars)
        {
            // Exact string match against the rows passed in, which GetBomRebar has already
            // filtered to one grade.
            foreach (var bomRebar in bomRebars)
            {
                if (bomRebar.ShapeDiscrible.Equals(shapeDiscribleStr))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 通过形状描述获取BomRebar
        /// </summary>
        /// <param name="shapeDiscribleStr"></param>
        /// <param name="bomRebars"></param>
        /// <returns></returns>
        private BomRebar GetBomRebarByShape(string shapeDiscribleStr, List<BomRebar> bomRebars)
        {
            // Returns the first row with this exact shape string, or null when none matches;
            // GetBomRebar only calls it after IsExistShape has returned true.
            foreach (var bomRebar in bomRebars)
            {
                if (bomRebar.ShapeDiscrible.Equals(shapeDiscribleStr))
                {
                    return bomRebar;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取符合等级直径的材料信息字典
        /// </summary>
        /// <param name="rebarMaterialInfo"></param>
        /// <param name="rebarGrade"></param>
        /// <param name="rebarDia"></param>
        /// <returns></returns>
        private Dictionary<String, string> GetRebarMaterialInfo(List<Dictionary<String, string>> rebarMaterialInfo, String rebarGrade, double rebarDia)
        {
            // Linear search returning the first row whose rebarLevel equals the grade exactly and
            // whose diameter equals the given one; null when none matches.
            foreach (var rebarMaterial in rebarMaterialInfo)
            {
                string level = rebarMaterial["rebarLevel"];
                // Parses each row's diameter text; a value that isn't a number throws
                // FormatException. The comparison is exact, so "8" matches 8 but "8.5" does not
                // match 8.
                double dia = double.Parse(rebarMaterial["diameter"]);
                if (level.Equals(rebarGrade) && dia.Equals(rebarDia))
                {
                    return rebarMaterial;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据钢筋枚举类型，获取对应的文字描述
        /// </summary>
        /// <param name="rebarType"></param>
        /// <returns></returns>
        private string GetRebarType(RebarType rebarType)
        {
            // Maps main, edge, hole and hoist reinforcement enum values to their labels; any other
            // value returns an empty string.
            string type = "";
            if (rebarType == RebarType.RebarU || rebarType == RebarType.RebarV)
            {
                type = "楼板底筋";
            }
            else if (rebarType == RebarType.ReinforceRebarStartU || rebarType == RebarType.ReinforceRebarEndU
                || rebarType == RebarType.ReinforceRebarStartV || rebarType == RebarType.ReinforceRebarEndV)
            {
                type = "板边加强筋";
            }
            else if (rebarType == RebarType.HoleReinforceRebarU || rebarType == RebarType.HoleReinforceRebarV)
            {
                type = "洞口加强筋";
            }
            else if (rebarType == RebarType.HoistReinforceRebar)
            {
                type = "吊点加强筋";
            }
            return type;
        }

        /// <summary>
        /// 按钢筋等级和直径计算出弯钩直径
        /// </summary>
        /// <param name="rebarGrade"></param>
        /// <param name="diameter"></param>
        /// <returns></returns>
        private double GetRebarHookDiameter(string rebarGrade, double diameter)
        {
            // Matched with Contains in the order written, so the first matching case wins.
            // Example: HRB400 at 10 mm falls through to the default and gives 40, while HPB300 at
            // 10 mm gives 25.
            double hookDia = 0;
            if (rebarGrade.Contains("HPB300"))
            {
                hookDia = 2.5 * diameter;
            }
            else if (rebarGrade.Contains("HRB400C28") || rebarGrade.Contains("HRB400C32"))
            {
                hookDia = 6 * diameter;
            }
            else if (rebarGrade.Contains("CRB600H") || rebarGrade.Contains("CRB630H"))
            {
                hookDia = 5 * diameter;
            }
            else
            {
                hookDia = 4 * diameter;
            }
            return hookDia;
        }

        /// <summary>
        /// 根据宽高 计算角度
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private double GetBendAng(double width, double height)
        {
            // Angle of the slope from atan(width / height), converted to degrees, plus 90 and
            // rounded. Example: equal width and height give 45 + 90 = 135.
            double radius = 0;
            radius = Math.Atan(width / height);
            radius = radius * 180 / Math.PI;
            return Math.Round(radius + 90);
        }

        /// <summary>
        /// 根据宽高计算弯折直长度
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private double GetBendStraightLen(double width, double height)
        {
            // Rounded length of the sloped part, found as the hypotenuse of width and height.
            // Example: 30 and 40 give 50.
            return Math.Round(Math.Sqrt(Math.Pow(width, 2) + Math.Pow(height, 2)));
        }

        /// <summary>
        /// 根据开始点 结束点 钢筋方向 计算钢筋长度
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        private double GetRebarLengthByPts(System.Windows.Point startPt, System.Windows.Point endPt, Direction dir)
        {
            // Only U or V direction measures anything; any other direction returns 0. The result
            // is the rounded absolute difference of X for U and of Y for V.
            double len = 0;
            if (dir == Direction.U)
            {
                len = Math.Round(Math.Abs(startPt.X - endPt.X));
            }
            else if (dir == Direction.V)
            {
                len = Math.Round(Math.Abs(startPt.Y - endPt.Y));
            }
            return len;
        }

        /// <summary>
        /// 批量上传数据
        /// </summary>
        /// <param name="frmBase"></param>
        /// <param name="bomComponents"></param>
        /// <param name="bomBuiltInFittings"></param>
        /// <param name="bomRebars"></param>
        private bool BatchUploadData(frmBase frmBase, List<BomComponent> bomComponents, List<BomBuiltInFitting> bomBuiltInFittings, List<BomRebar> bomRebars)
        {
            // bom_component
            if (SqlHelper.BatchAddBomComponent(frmBase, bomComponents))
            {
                // bom_BuiltInFitting
                if (SqlHelper.BatchAddBomBuiltInFitting(frmBase, bomBuiltInFittings))
                {
                    //bom_rebar
                    if (SqlHelper.BatchAddBomRebar(frmBase, bomRebars))
                    {
                        // Inserts components, then fittings, then rebars, and stops at the first
                        // batch that fails, so later tables are not written. This method does not
                        // undo a batch that has already succeeded. It returns true only when all
                        // three succeed.
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
