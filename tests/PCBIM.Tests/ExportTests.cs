using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using PCBIM.Event.CodeAndExportDwg;
using Xunit;

namespace PCBIM.Tests
{
    public class ExportTests
    {
        private static int ExportFloorSlabSheet(string filePath, string json, ExportDwgEvent.OnProgressCallback progress)
        {
            MethodInfo export = typeof(ExportDwgEvent).GetMethod("ExportFloorSlabSheet", BindingFlags.NonPublic | BindingFlags.Static);
            return (int)export.Invoke(null, new object[] { "PCBIM", filePath, json, Marshal.GetFunctionPointerForDelegate(progress), false });
        }

        /// <summary>
        /// The sheet export through ExportDwgEvent's own declarations of ExportDXF.dll: the requested
        /// file gets the window's JSON and the progress reaches the callback; a file that cannot be
        /// written gives -1 and an error code for the failure message.
        /// </summary>
        [Fact]
        public void NativeSheetExportWritesTheFileOrReportsTheError()
        {
            var progress = new List<double>();
            ExportDwgEvent.OnProgressCallback callback = progress.Add;
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dxf");

            Assert.Equal(0, ExportFloorSlabSheet(file, "{\"pattern\":\"portion\"}", callback));
            Assert.Contains("{\"pattern\":\"portion\"}", File.ReadAllText(file));
            Assert.Equal(100, progress.Last());

            Assert.Equal(-1, ExportFloorSlabSheet(Path.Combine(file + ".missing", "out.dxf"), "{}", callback));
            int error = (int)typeof(ExportDwgEvent).GetMethod("GetExportLastError", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.NotEqual(0, error);
            GC.KeepAlive(callback);
            File.Delete(file);
        }
    }
}
