/*
 * Template for component builders. A subclass receives the UI document and its Document at
 * construction, and Run calls AssertData, DisplayForm and CreateInstance in that order, stopping
 * at the first one that returns false. Results are exposed through FloorSlabInstance, CutElements
 * and AssemblyElemIds, which the event handlers read only after Run succeeds.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;

namespace PCBIM.Factory
{
    abstract class ComponentFactory : IComponentFactory
    {
        //Revit程序
        protected UIDocument _revitUiDoc;
        //Revit文档对象
        protected Document _revitDoc;

        public FamilyInstance FloorSlabInstance { get; set; }

        public List<Element> CutElements { get; set; }

        public List<ElementId> AssemblyElemIds { get; set; }

        public ComponentFactory(UIDocument uIDocument)
        {
            _revitUiDoc = uIDocument;
            _revitDoc = _revitUiDoc.Document;
        }

        public bool Run()
        {
            if (!AssertData()) return false;
            if (!DisplayForm()) return false;
            if (!CreateInstance()) return false;
            return true;
        }



        /// <summary>
        /// 数据验证
        /// </summary> 
        protected abstract bool AssertData();

        /// <summary>
        /// 显示界面
        /// </summary>
        protected virtual bool DisplayForm()
        {
            // The default returns true, so subclasses without a form pass this step.
            return true;
        }

        /// <summary>
        /// 创建构件
        /// </summary>
        protected abstract bool CreateInstance();
    }
}
