/*
 * Exports floor-slab drawings to a DXF file on the desktop by calling the native ExportDXF.dll.
 * Slab data is passed as JSON, together with a callback that reports progress back to a managed
 * delegate. DoExport picks a free file name, turns onGetCurProgress into a function pointer, runs
 * the native export, and then shows either success or the native error code. ExportA3DView is a
 * separate path that runs a Revit CustomExporter over a 3D view with a test export context.
 */
namespace PCBIM.Event.CodeAndExportDwg
{
    using PCBIM;
    using PCBIM.Helper.Revit;
    using PCBIM.Logger;
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using Autodesk.Revit.DB;

    internal class ExportDwgEvent
    {
        private const string DLL_FILE_NAME = "ExportDXF.dll";

        private UpdateProgressFromExportDXF _pdateProgressFromExportDXF;

        /// <summary>
        /// The static reference keeps the delegate reachable while native code may call its
        /// function pointer, and it is cleared only after the export returns.
        /// </summary>
        private static OnProgressCallback _progressCallback;

        /// <summary>
        /// StdCall matches the calling convention the native exports are declared with.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void OnProgressCallback(double progress);

        /// <summary>
        /// DoExport treats -1 as failure and any other return value as success.
        /// </summary>
        [DllImport("ExportDXF.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, EntryPoint = "ExportFloorSlabSheet")]
        private static extern int ExportFloorSlabSheet(string workdir, string filePath, string jsonStr, IntPtr progressCallback, bool debug);

        [DllImport("ExportDXF.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, EntryPoint = "GetExportLastError")]
        private static extern int GetExportLastError();

        [DllImport("ExportDXF.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, EntryPoint = "GetPCBIMVersion")]
        public static extern void GetPCBIMVersion(ref uint ver);

        /// <summary>
        /// Called only in debug mode after a managed exception, writing a dump into a folder under
        /// the app path.
        /// </summary>
        [DllImport("ExportDXF.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, EntryPoint = "GenerateMiniDumpFromUnManaged")]
        public static extern void GenerateMiniDumpFromUnManaged(string dir, IntPtr exceptionPointers);

        /// <summary>
        /// Geometry objects are not included, and the export stops at the first error.
        /// </summary>
        public void ExportA3DView(Document document, View3D a3DView)
        {
            TestExportContext context = new TestExportContext(document);
            CustomExporter exporter = new CustomExporter(document, context)
            {
                IncludeGeometricObjects = false,
                ShouldStopOnError = true
            };
            exporter.Export(a3DView);
        }

        /// <summary>
        /// Forwards native progress to the callback given to DoExport, and does nothing when that
        /// callback is null.
        /// </summary>
        public void onGetCurProgress(double progress)
        {
            if (null != _pdateProgressFromExportDXF)
            {
                _pdateProgressFromExportDXF(progress);
            }
        }

        //主调用函数
        public void DoExport(Window owner, string floorSlabsJsonStr, UpdateProgressFromExportDXF callback, bool debug = false)
        {
            _pdateProgressFromExportDXF = callback;

            // A new delegate is built for every export and replaces the previous static one.
            _progressCallback = new OnProgressCallback(onGetCurProgress);    //每次出图需要重新创建这个回调函数

            IntPtr progress = Marshal.GetFunctionPointerForDelegate(_progressCallback);


            ObleNix.Logger().Info("11111111111111");

            string filetype = ".dxf";
            string outfile = "out";
            string saveDir = RvPublic.GetDesktopDir();
            int copycount = 0;
            string thisname = outfile;
            // Finds the first free name: if out.dxf and out-1.dxf both exist, the file becomes
            // out-2.dxf.
            while (File.Exists(saveDir + @"\" + thisname + filetype))
            {
                copycount++;
                thisname = outfile + "-" + copycount.ToString();
            }

            // result stays -1 if the call throws, so the failure message is shown in that case
            // too.
            int result = -1;
            try
            {
                result = ExportFloorSlabSheet(App.Instance.AppPath, saveDir + @"\" + thisname + filetype, floorSlabsJsonStr, progress, debug);
            }
            catch (Exception e)
            {
                ObleNix.Logger().Error("出图错误:", e);
                if (debug)
                    GenerateMiniDumpFromUnManaged(App.Instance.AppPath + "\\testDump", Marshal.GetExceptionPointers());
            }

            MessageBoxResult btnresult = MessageBoxResult.None;
            if (result == -1)
            {
                // GetExportLastError is queried only after a failed call, to add the native error
                // code to the message.
                btnresult = MessageBox.Show(owner, "出图失败!请检查相关文件是否安装到位或者是其他可能造成错误的原因。然后请重新启动revit再试!错误码:" + GetExportLastError().ToString(), "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                btnresult = MessageBox.Show(owner, "出图成功，文件保存在桌面,文件名:" + thisname + filetype, "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            // Released only once the native call has returned.
            _progressCallback = null;
        }

        public delegate void UpdateProgressFromExportDXF(double progress);
    }
}
