// Stand-in for the maker's DwrUtility library (not available): zip archive and GZip helpers.
using System;
using System.IO;
using System.IO.Compression;

namespace DwrUtility
{
    public static class ZipHelper
    {
        public static bool Decompression(string zipFile, string targetDir, out string err)
        {
            err = null;
            try
            {
                var root = Path.GetFullPath(targetDir);
                Directory.CreateDirectory(root);
                var rootWithSep = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
                using (var archive = ZipFile.OpenRead(zipFile))
                {
                    foreach (var entry in archive.Entries)
                    {
                        var rel = entry.FullName.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
                        var dest = Path.GetFullPath(Path.Combine(root, rel));
                        if (!dest.StartsWith(rootWithSep, StringComparison.Ordinal) && dest != root)
                            throw new IOException("Zip entry outside target folder: " + entry.FullName);
                        if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(dest);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(dest));
                        entry.ExtractToFile(dest, true);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        public static bool Compression(string sourceDir, string zipFile, out string err)
        {
            err = null;
            try
            {
                if (File.Exists(zipFile)) File.Delete(zipFile);
                ZipFile.CreateFromDirectory(sourceDir, zipFile, CompressionLevel.Optimal, false);
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }
    }

    public static class CompressHelper
    {
        public static byte[] Compress(byte[] data)
        {
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress, true))
                    gz.Write(data, 0, data.Length);
                return ms.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (var input = new MemoryStream(data))
            using (var gz = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gz.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
