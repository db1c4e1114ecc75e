/*
 * Collects the floor slabs to copy, then opens the cross-layer copy window with them. The copy
 * itself runs later in ComponentCrossLayerCopyEvent, which receives the same element list and is
 * raised from the window as a Revit external event. The window is shown only when its login check
 * passes.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.ExApp;
using PCBIM.Helper.Revit;
using PCBIM.UI.CodeAndExportDwg;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdComponentCrossLayerCopy : CmdBase
    {
        public override string CommandName => "跨层复制";

        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document))
            {
                return;
            }

            // The old global window is closed before the selection prompt, so it is gone even if
            // the user then selects nothing.
            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }
            List<Element> copyElements = RvPublic.GetSelFloorSlabs(_uiDocument, "请选择需要复制的构件");
            if (copyElements.Count == 0)
            {
                MessageBox.Show("请选择构件");
                return;
            }

            ExternalEvent componentCrossLayerCopyEvent = ExternalEvent.Create(new ComponentCrossLayerCopyEvent(copyElements));
            Subscribe.GlobalWnd = new ComponentCrossLayerCopyWnd(_document, copyElements)
            {
                CreateEvent = componentCrossLayerCopyEvent
            };
            if (Subscribe.GlobalWnd.IsLogin())
            {
                Subscribe.GlobalWnd.Show();
            }
        }

        protected override void CmdExecuteEnd()
        {

        }
    }
}
