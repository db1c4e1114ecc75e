using System.IO;
using PCBIM.UI;
using Autodesk.Revit.UI;

// The host runs add-in code on one thread, and extensible storage schemas are registered once per process:
// the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PCBIM.Tests
{
    /// <summary>
    /// Lays the add-in's install files where App looks for them. Under Mono App.AppPath is a relative
    /// folder name in the working folder, so the build's Config folder is copied there.
    /// </summary>
    internal static class TestInstall
    {
        private static readonly object Gate = new object();

        public static void Ensure()
        {
            lock (Gate)
            {
                var from = Path.Combine(Path.GetDirectoryName(typeof(TestInstall).Assembly.Location), "Config");
                var to = App.Instance.ConfigPath;
                Directory.CreateDirectory(to);
                foreach (var file in Directory.GetFiles(from))
                    File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
        }
    }

    /// <summary>
    /// A window without WPF: hands the event handlers the JSON a real window would build.
    /// </summary>
    internal class JsonWnd : IWnd
    {
        private readonly string _json;

        public JsonWnd(string json)
        {
            _json = json;
        }

        public ExternalEvent CreateEvent { get; set; }
        public ExternalEvent ModifyEvent { get; set; }
        public bool Shown { get; private set; }
        public bool Closed { get; private set; }
        public void Show() { Shown = true; }
        public bool? ShowDialog() { Shown = true; return true; }
        public string GetJsonString() { return _json; }
        public void Close() { Closed = true; }
        public bool IsLogin() { return true; }
    }
}
