// Stand-in for the maker's DwrUtility library (not available): small helpers (background loop, folder rights, logging, processes, files, reflection).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace DwrUtility
{
    public static class WhileHelper
    {
        public static void StartAsync(bool runNow, int intervalMs, Action action)
        {
            Task.Factory.StartNew(() =>
            {
                if (runNow) RunSafe(action);
                while (true)
                {
                    Thread.Sleep(Math.Max(0, intervalMs));
                    RunSafe(action);
                }
            }, TaskCreationOptions.LongRunning);
        }

        private static void RunSafe(Action action)
        {
            try { action?.Invoke(); } catch { }
        }
    }

    public static class DirectoryHelper
    {
        public static bool AddDirectoryEveryoneAuth(string path, out string msg)
        {
            msg = null;
            try
            {
                if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                {
                    msg = "Directory does not exist: " + path;
                    return false;
                }
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    var info = new DirectoryInfo(path);
                    var security = info.GetAccessControl();
                    security.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                        PropagationFlags.None, AccessControlType.Allow));
                    info.SetAccessControl(security);
                    return true;
                }
                var psi = new ProcessStartInfo("chmod", "-R a+rwX \"" + path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true
                };
                using (var p = Process.Start(psi))
                {
                    var err = p.StandardError.ReadToEnd();
                    p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                    {
                        msg = "chmod failed (exit " + p.ExitCode + "): " + err.Trim();
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
    }

    public static class Logger
    {
        private static readonly object Sync = new object();

        public static void Log(string message, Exception ex = null)
        {
            try
            {
                var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                Directory.CreateDirectory(dir);
                var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine;
                if (ex != null) line += ex + Environment.NewLine;
                lock (Sync)
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), line);
            }
            catch { }
        }
    }

    public static class ProcessHelper
    {
        public static void OpenDirSelectFile(string file)
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    Process.Start("explorer.exe", "/select,\"" + file + "\"");
                    return;
                }
                var dir = Path.GetDirectoryName(Path.GetFullPath(file));
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + dir.Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
            }
            catch { }
        }
    }

    public static class FileHelper
    {
        public static void DeleteFile(string path, bool ignoreError)
        {
            try
            {
                if (!File.Exists(path)) return;
                var attrs = File.GetAttributes(path);
                if ((attrs & FileAttributes.ReadOnly) != 0)
                    File.SetAttributes(path, attrs & ~FileAttributes.ReadOnly);
                File.Delete(path);
            }
            catch
            {
                if (!ignoreError) throw;
            }
        }
    }

    public static class SystemInfo
    {
        public static bool SetStaticField(string assemblyName, string typeName, string memberName, string value)
        {
            try
            {
                var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a =>
                              string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase) ||
                              string.Equals(a.FullName, assemblyName, StringComparison.OrdinalIgnoreCase))
                          ?? Assembly.Load(assemblyName);
                var type = asm.GetType(typeName, false)
                           ?? asm.GetTypes().FirstOrDefault(t => t.Name == typeName);
                if (type == null) return false;

                const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
                var field = type.GetField(memberName, flags);
                if (field != null)
                {
                    if (field.IsLiteral) return false;
                    field.SetValue(null, Convert.ChangeType(value, field.FieldType));
                    return true;
                }
                var prop = type.GetProperty(memberName, flags);
                if (prop == null || prop.GetSetMethod(true) == null) return false;
                prop.SetValue(null, Convert.ChangeType(value, prop.PropertyType), null);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
