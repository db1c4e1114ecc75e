using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.Event.Bom;
using static PCBIM.ExApp.Subscribe;
using PCBIM.UI.BOM;
using System.Windows;

namespace PCBIM.Cmd.Bom
{
    /// <summary>
    /// BOM清单：每种构件类型一个Excel，每层一个工作表
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdBomSheet : CmdBase
    {
        public override string CommandName => "BOM清单";

        protected override void CmdExecute()
        {
            ShowBomSheetWnd(new BomSheetEvent());
        }

        /// <summary>
        /// 清单与统计表共用BomSheetWnd，只换导出事件；窗口存入GlobalWnd供事件读取Json
        /// </summary>
        protected BomSheetWnd ShowBomSheetWnd(IExternalEventHandler handler)
        {
            ExternalEvent ee = ExternalEvent.Create(handler);
            if (GlobalWnd != null)
            {
                GlobalWnd.Close();
            }
            BomSheetWnd wnd = new BomSheetWnd(_document) { CreateEvent = ee };
            GlobalWnd = wnd;
            if (GlobalWnd.IsLogin())
            {
                GlobalWnd.Show();
            }
            return wnd;
        }

        protected override void CmdExecuteEnd()
        {
        }
    }

    [Transaction(TransactionMode.Manual)]
    class CmdRebarMaterialSheet : CmdBomSheet
    {
        public override string CommandName => "钢筋配料单";

        protected override void CmdExecute()
        {
            ShowBomSheetWnd(new RebarMaterialSheetEvent());
        }
    }

    [Transaction(TransactionMode.Manual)]
    class CmdRebarTotalSheet : CmdBomSheet
    {
        public override string CommandName => "钢筋统计表";

        protected override void CmdExecute()
        {
            ShowBomSheetWnd(new RebarTotalSheetEvent());
        }
    }

    /// <summary>
    /// 标准构件统计表：统计依据（轮廓）由窗口中的统计依据选项给出，作为selType传给事件
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdStandardComponentInfo : CmdBomSheet
    {
        public override string CommandName => "标准构件统计表";

        protected override void CmdExecute()
        {
            ShowBomSheetWnd(new StandardComponentInfoEvent())._statBasisPanel.Visibility = Visibility.Visible;
        }
    }
}
