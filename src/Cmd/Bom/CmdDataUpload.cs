using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.Event.Bom;
using static PCBIM.ExApp.Subscribe;
using PCBIM.UI.BOM;

namespace PCBIM.Cmd.Bom
{
    /// <summary>
    /// 数据上传：勾选的标准层上已编号楼板的构件、配套件与钢筋数据上传到服务器
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CmdDataUpload : CmdBase
    {
        public override string CommandName => "数据上传";

        protected override void CmdExecute()
        {
            ExternalEvent ee = ExternalEvent.Create(new DataUploadEvent());
            if (GlobalWnd != null)
            {
                GlobalWnd.Close();
            }
            GlobalWnd = new DataUploadWnd(_document) { CreateEvent = ee };
            if (GlobalWnd.IsLogin())
            {
                GlobalWnd.Show();
            }
        }

        protected override void CmdExecuteEnd()
        {
        }
    }
}
