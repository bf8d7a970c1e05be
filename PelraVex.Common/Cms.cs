using Microsoft.Win32;

namespace PelraVex.Common
{
    /// <summary>
    /// Registry values under the current user (Mono keeps a registry of its own).
    /// </summary>
    internal static class Cms
    {
        /// <summary>
        /// Sets a value in the key path under the root key, creating the key.
        /// </summary>
        internal static void B(string root, string path, string name, object value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(root + "\\" + path))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// Reads a value of the program's own key; null when absent.
        /// </summary>
        internal static string Gcv(string name)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(AppConfig.ProductName))
            {
                return key.GetValue(name)?.ToString();
            }
        }

        /// <summary>
        /// Sets a value of the program's own key.
        /// </summary>
        internal static void Cas(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(AppConfig.ProductName))
            {
                key.SetValue(name, value);
            }
        }
    }
}
