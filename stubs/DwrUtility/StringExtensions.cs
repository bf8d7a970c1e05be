// Stand-in for the maker's DwrUtility library (not available): string and object extension methods.
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace DwrUtility
{
    public static class StringExtensions
    {
        public static bool IsWhiteSpace(this string s) => string.IsNullOrWhiteSpace(s);

        public static bool IsEquals(this string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public static int ToInt(this string s) =>
            int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;

        public static long ToLong(this string s) =>
            long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0L;

        public static string ToMd5(this string s)
        {
            using (var md5 = MD5.Create())
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty)));
        }

        public static string ToFileMd5(this string path)
        {
            using (var md5 = MD5.Create())
            using (var fs = File.OpenRead(path))
                return ToHex(md5.ComputeHash(fs));
        }

        public static string EncryptDes(this string text, string key)
        {
            using (var des = CreateDes(key))
            using (var enc = des.CreateEncryptor())
            {
                var input = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(enc.TransformFinalBlock(input, 0, input.Length));
            }
        }

        public static string DecryptDes(this string text, string key)
        {
            using (var des = CreateDes(key))
            using (var dec = des.CreateDecryptor())
            {
                var input = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(input, 0, input.Length));
            }
        }

        public static string TrimEndSlash(this string s) => s?.TrimEnd('/', '\\');

        public static SqlGuid ToSqlGuid(this Guid g) => new SqlGuid(g);

        public static TTarget Mapper<TSource, TTarget>(this TSource source) where TTarget : new()
        {
            var target = new TTarget();
            if (source == null) return target;
            var targetProps = typeof(TTarget).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .ToList();
            foreach (var sp in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!sp.CanRead || sp.GetGetMethod() == null || sp.GetIndexParameters().Length != 0) continue;
                var tp = targetProps.FirstOrDefault(p => p.Name == sp.Name && p.PropertyType.IsAssignableFrom(sp.PropertyType));
                if (tp != null) tp.SetValue(target, sp.GetValue(source, null), null);
            }
            return target;
        }

        private static DES CreateDes(string key)
        {
            var bytes = Encoding.UTF8.GetBytes(key);
            var des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            des.Key = bytes;
            des.IV = bytes;
            return des;
        }

        private static string ToHex(byte[] hash)
        {
            var sb = new StringBuilder(hash.Length * 2);
            foreach (var b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
