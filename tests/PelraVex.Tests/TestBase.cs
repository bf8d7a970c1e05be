using System;
using System.IO;
using System.Threading;
using PelraVex.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelraVex.Tests
{
    /// <summary>
    /// Each test gets its own IIS stand-in system folder and a fresh data file; the refusing licence
    /// server stand-in runs in this process on the port that App.config names.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        static TestBase()
        {
            var entry = System.Reflection.Assembly.Load("LicenceServer").EntryPoint;
            new Thread(() => entry.Invoke(null, new object[] { new[] { "18765" } })) { IsBackground = true }.Start();
            Directory.CreateDirectory(AppConfig.Rt + "Logs");
        }

        protected readonly string Root = Path.Combine(Path.GetTempPath(), "pelravex-tests", Guid.NewGuid().ToString("N"));

        protected TestBase()
        {
            Environment.SetEnvironmentVariable("IIS_STANDIN_DIR", Path.Combine(Root, "system"));
            File.Delete(AppConfig.GetDataPath);
            File.Delete(AppConfig.GetDataPath + "-log");
        }

        protected string Folder(string name) => Directory.CreateDirectory(Path.Combine(Root, name)).FullName;

        public void Dispose()
        {
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
