/*
 * Copies stored precast floor slabs onto other levels, as chosen in a front-end window.
 * EventExecute reads the window's JSON. ComponentCrossLayerCopy then walks each slab category key,
 * each checked level under it and each element passed to the constructor. It rebuilds each
 * matching slab through CreateFloorSlab at the same point, with the level replaced. Each rebuilt
 * slab has its void cuts joined to its first cut element and is grouped into a new assembly. All
 * creation runs in one transaction, so an exception rolls back every copy made so far, while a
 * progress window is updated on its dispatcher.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows;
using static PCBIM.ExApp.Subscribe;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using PCBIM.Model;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Autodesk.Revit.UI.Selection;
using System.Linq;
using PCBIM.Model.JsonData;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Public;
using PCBIM.Service;
using PCBIM.Logger;
using PCBIM.UI.Public;

namespace PCBIM.Event.CodeAndExportDwg
{
    /// <summary>
    /// Holds the source slabs for the life of the event; _uiDoc, _doc and _jsonString are filled
    /// only when EventExecute runs.
    /// </summary>
    internal class ComponentCrossLayerCopyEvent : BaseEvent
    {
        private string _jsonString;          //前台窗体传递的数据
        private UIDocument _uiDoc;
        private Document _doc;
        private List<Element> _elems;

        public override string EventName => "跨层复制";

        public ComponentCrossLayerCopyEvent(List<Element> elems)
        {
            _elems = elems;
        }

        protected override void EventExecute()
        {
            _uiDoc = _baseApp.ActiveUIDocument;
            _doc = _uiDoc.Document;

            using (Transaction tran = new Transaction(_doc, EventName))
            {
                try
                {
                    tran.Start();
                    // The JSON is read after the transaction starts, so a failure here or during
                    // deserialization reaches the catch and rolls back.
                    _jsonString = GlobalWnd.GetJsonString();
                    ComponentCrossLayerCopy();
                    tran.Commit();
                    // The completion message appears only after Commit has succeeded.
                    MessageBox.Show("复制完成");
                }
                catch (System.Exception e)
                {
                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    tran.RollBack();
                }
            }
        }

        /// <summary>
        /// Matches the signature of DependencyObject.SetValue, so the progress bar's value can be
        /// set through Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

        /// <summary>
        /// 构件跨层复制
        /// </summary>
        private void ComponentCrossLayerCopy()
        {
            //开启进度条
            ProcessBarWnd processBarWnd = new ProcessBarWnd("", "进度");
            processBarWnd.Show();
            processBarWnd.ProgressBar.Maximum = 100;
            processBarWnd.ProgressBar.Value = 0;
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(processBarWnd.ProgressBar.SetValue);
            //获取复制范围
            Dictionary<string, ObservableCollection<PropertyNodeItem>> propertyNodeData = JsonConvert.DeserializeObject<Dictionary<string, ObservableCollection<PropertyNodeItem>>>(_jsonString);
            // levelNum counts the checked levels of only the first category in the dictionary, and
            // it sizes each progress step.
            double levelNum = 0.0;
            if (propertyNodeData.Count > 0)
            {
                //获取第一个构件分类
                var firKp = propertyNodeData.ToList().FirstOrDefault().Value;
                foreach (var v in firKp)
                {
                    if (v.IsChecked)
                    {
                        levelNum++;
                    }
                }
            }
            // Each element in each checked level adds one step. For example, 4 elements and 2
            // checked levels give 100 / 8 = 12.5 per step. The same step is added again for every
            // further category, since the loops below run over all keys.
            var proStep = 100 / (_elems.Count * levelNum);
            double proValue = 0.0;
            foreach (var kp in propertyNodeData)
            {
                //获取构件类型进行复制
                string ftKey = kp.Key;  //构件分类
                ObservableCollection<PropertyNodeItem> levelKp = kp.Value;
                foreach (PropertyNodeItem level in levelKp)
                {
                    if (level.IsChecked)
                    {
                        foreach (Element elem in _elems)
                        {                                                                                 
                            proValue += proStep;
                            // Background priority lets the bar redraw. The 100 ms sleep runs once
                            // per element per checked level per category, whether or not the
                            // element is copied, so 4 elements, 2 levels and 3 categories add 2.4
                            // s.
                            processBarWnd.Dispatcher.Invoke(updatePbDelegate, DispatcherPriority.Background, new object[] { RangeBase.ValueProperty, Convert.ToDouble(proValue) });
                            Thread.Sleep(100);

                            //获取原来构件数据信息
                            string str = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                            // A fresh data object is deserialized for every level, so the level
                            // and flag set below do not carry over from one level to the next. A
                            // slab with no stored data yields a null type name, which never equals
                            // the key.
                            FloorSlabInfoData _jsonData = JsonConvert.DeserializeObject<FloorSlabInfoData>(str);
                            //获取构件所在分类与复制的构件分类进行匹配
                            string elemFtType = _jsonData?.FloorSlabType.Name;
                            // Only slabs whose stored type name matches the current key are copied
                            // here; others are picked up under their own key, and a slab with no
                            // stored data under none.
                            if (ftKey.Equals(elemFtType))
                            {
                                //获取构件位置
                                XYZ elemPos = (elem.Location as LocationPoint).Point;
                                //更改jsonData里的标高数据
                                _jsonData.LocationLevel = RvPublic.GetLevel(_doc, level.Name).Name;
                                //判断layerData中的设备编码数据是否为空，不为空则为改造扩建后新增的构件
                                string devCode = _jsonData.ComponentCode;
                                if (!string.IsNullOrEmpty(devCode))
                                {
                                    _jsonData.Code.IsAlteration = true;
                                }
                                //创建构件
                                CreateFloorSlab createFloorSlab = new CreateFloorSlab(_uiDoc, _jsonData, elemPos);
                                if (createFloorSlab.Run())
                                {
                                    // CutElements[0] acts as the host and each later entry is cut
                                    // against it; for example, three cut elements give cuts for
                                    // indices 1 and 2.
                                    for (int i = 1; i <= (createFloorSlab.CutElements.Count - 1); i++)
                                    {
                                        //冲孔关联
                                        InstanceVoidCutUtils.AddInstanceVoidCut(_doc, createFloorSlab.CutElements[0], createFloorSlab.CutElements[i]);
                                    }
                                    // The assembly takes its naming category from the host cut
                                    // element.
                                    AssemblyInstance.Create(_doc, createFloorSlab.AssemblyElemIds, createFloorSlab.CutElements[0].Category.Id);
                                }
                            }
                        }
                    }
                }
            }
            // The progress window is closed only on this path; an exception in the loops leaves it
            // open while EventExecute rolls back.
            processBarWnd.Close();
        }
    }
}
