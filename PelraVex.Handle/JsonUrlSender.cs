/*
 * Posts a model serialized as JSON to a list of endpoints in order and returns the body of the
 * first one that answers with a successful 200 response. Later URLs are tried only when earlier
 * ones fail. Null means every URL failed or the list was empty.
 */
using DwrUtility.Https;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PelraVex.Handle
{
    internal class JsonUrlSender
    {
        private List<string> Urls { get; set; }

        internal JsonUrlSender(List<string> urls)
        {
            Urls = urls;
        }

        internal string SendJsonToUrls<T>(T model)
        {
            foreach (var url in Urls)
            {
                if (TrySendJson(url, model, out var content))
                {
                    return content;
                }
            }

            return null;
        }

        /// <summary>
        /// Any exception, including one from serialization, is caught and reported as false, so the
        /// caller moves on to the next URL instead of stopping.
        /// </summary>
        private static bool TrySendJson<T>(string url, T model, out string content)
        {
            try
            {
                var json = JsonConvert.SerializeObject(model);
                var res = HttpRequestHelper.PostJson(url, json, null);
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
