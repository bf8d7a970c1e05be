/*
 * Uploads one local file as a multipart form, with the string data in a form field named "s", to
 * each URL in turn. It stops at the first successful 200 response and returns its body. Null means
 * no URL succeeded or the list was empty.
 */
using DwrUtility.Https;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelraVex.Handle
{
    internal class RemoteFileUploader
    {
        internal List<string> Urls { get; set; }

        internal RemoteFileUploader(List<string> urls)
        {
            Urls = urls;
        }

        internal string UploadFileToUrls(string filePath, string data)
        {
            foreach (var url in Urls)
            {
                if (TryUploadFile(url, filePath, data, out var content))
                {
                    return content;
                }
            }

            return null;
        }

        private static bool TryUploadFile(string url, string filePath, string data, out string content)
        {
            try
            {
                var param = new Dictionary<string, string> { { "s", data } };
                // The file is opened again for each attempt. If it is missing, File.OpenRead
                // throws inside the try, so every URL fails in turn and the caller gets null. The
                // 30-second DownloadTimeout is longer than the 5 seconds used for the JSON posts.
                var res = HttpRequestHelper.PostFormFile(url,
                    new HttpRequestFileModel
                    {
                        Filename = "_",
                        Name = "_",
                        Stream = File.OpenRead(filePath)
                    }, param, new HttpRequestParam { DownloadTimeout = 30000 });
                if (!res.IsSuccessful || res.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    content = null;
                    return false;
                }

                content = res.Content;
                return true;
            }
            catch (Exception)
            {
                // ignored
                content = null;
                return false;
            }
        }
    }
}
