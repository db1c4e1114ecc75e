using System.IO;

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
        public static void Ensure()
        {
            var from = Path.Combine(Path.GetDirectoryName(typeof(TestInstall).Assembly.Location), "Config");
            var to = App.Instance.ConfigPath;
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
        }
    }
}
