/*
 * Posts a model as JSON to a list of URLs in order and stops at the first success, returning
 * either the response body as text or its raw bytes. Both paths follow the same rules. Each
 * attempt uses a 5-second DownloadTimeout, only a successful 200 counts, and exceptions are caught
 * and treated as failure. Null is returned once every URL has failed or the list is empty.
 */
using DwrUtility.Https;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PelraVex.Handle
{
    /// <summary>
    ///     上传响应处理
    /// </summary>
    internal class RemoteJsonPoster
    {
        internal List<string> Urls { get; set; }

        internal RemoteJsonPoster(List<string> urls)
        {
            Urls = urls;
        }

        internal string SendJsonForContent<T>(T model) where T : class
        {
            foreach (var url in Urls)
            {
                // This call resolves to the private overload of the same name because it passes a
                // url and an out string.
                if (SendJsonForContent(url, model, out string content))
                {
                    return content;
                }
            }

            return null;
        }

        private static bool SendJsonForContent<T>(string url, T model, out string content) where T : class
        {
            try
            {
                var json = JsonConvert.SerializeObject(model);
                var res = HttpRequestHelper.PostJson(url, json, new HttpRequestParam { DownloadTimeout = 5000 });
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

        internal byte[] SendJsonForBytes<T>(T model) where T : class
        {
            foreach (var url in Urls)
            {
                if (SendJsonForBytes(url, model, out var content))
                {
                    return content;
                }
            }

            return null;
        }

        private static bool SendJsonForBytes<T>(string url, T model, out byte[] bt) where T : class
        {
            try
            {
                var json = JsonConvert.SerializeObject(model);
                var res = HttpRequestHelper.PostJson(url, json, new HttpRequestParam { DownloadTimeout = 5000 });
                if (!res.IsSuccessful || res.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    bt = null;
                    return false;
                }

                // RawBytes is returned instead of Content, so binary bodies arrive without being
                // decoded as text.
                bt = res.RawBytes;
                return true;
            }
            catch (Exception)
            {
                // ignored
                bt = null;
                return false;
            }
        }
    }
}
