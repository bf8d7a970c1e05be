// Stand-in for the maker's DwrUtility library (not available): HTTP request models and POST helpers (JSON and multipart file upload).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace DwrUtility.Https
{
    public class HttpRequestParam
    {
        public int DownloadTimeout { get; set; }
    }

    public class HttpRequestFileModel
    {
        public string Filename { get; set; }
        public string Name { get; set; }
        public Stream Stream { get; set; }
    }

    public class HttpResponseModel
    {
        public bool IsSuccessful { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Content { get; set; }
        public byte[] RawBytes { get; set; }
    }

    public static class HttpRequestHelper
    {
        private const int DefaultTimeout = 10000;

        public static HttpResponseModel PostJson(string url, string json, HttpRequestParam param)
        {
            return Send(url, "application/json; charset=utf-8", param,
                body =>
                {
                    var bytes = Encoding.UTF8.GetBytes(json ?? string.Empty);
                    body.Write(bytes, 0, bytes.Length);
                });
        }

        public static HttpResponseModel PostFormFile(string url, HttpRequestFileModel file, Dictionary<string, string> fields, HttpRequestParam param)
        {
            var boundary = "----DwrBoundary" + Guid.NewGuid().ToString("N");
            try
            {
                return Send(url, "multipart/form-data; boundary=" + boundary, param, body =>
                {
                    void Write(string s)
                    {
                        var b = Encoding.UTF8.GetBytes(s);
                        body.Write(b, 0, b.Length);
                    }

                    if (fields != null)
                    {
                        foreach (var kv in fields)
                        {
                            Write("--" + boundary + "\r\n");
                            Write("Content-Disposition: form-data; name=\"" + kv.Key + "\"\r\n\r\n");
                            Write((kv.Value ?? string.Empty) + "\r\n");
                        }
                    }
                    if (file != null)
                    {
                        Write("--" + boundary + "\r\n");
                        Write("Content-Disposition: form-data; name=\"" + file.Name + "\"; filename=\"" + file.Filename + "\"\r\n");
                        Write("Content-Type: application/octet-stream\r\n\r\n");
                        file.Stream?.CopyTo(body);
                        Write("\r\n");
                    }
                    Write("--" + boundary + "--\r\n");
                });
            }
            finally
            {
                file?.Stream?.Dispose();
            }
        }

        private static HttpResponseModel Send(string url, string contentType, HttpRequestParam param, Action<Stream> writeBody)
        {
            var result = new HttpResponseModel();
            try
            {
                var timeout = param == null || param.DownloadTimeout <= 0 ? DefaultTimeout : param.DownloadTimeout;
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = contentType;
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;

                // Build the body in memory so Content-Length is known up front.
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    writeBody(ms);
                    body = ms.ToArray();
                }
                request.ContentLength = body.Length;
                using (var rs = request.GetRequestStream())
                    rs.Write(body, 0, body.Length);

                using (var response = (HttpWebResponse)request.GetResponse())
                    Fill(result, response);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
            {
                try
                {
                    using (errorResponse) Fill(result, errorResponse);
                }
                catch (Exception inner)
                {
                    result.IsSuccessful = false;
                    result.Content = inner.Message;
                }
            }
            catch (Exception ex)
            {
                result.IsSuccessful = false;
                result.Content = ex.Message;
            }
            return result;
        }

        private static void Fill(HttpResponseModel result, HttpWebResponse response)
        {
            result.StatusCode = response.StatusCode;
            using (var stream = response.GetResponseStream())
            using (var ms = new MemoryStream())
            {
                stream?.CopyTo(ms);
                result.RawBytes = ms.ToArray();
            }
            result.Content = Encoding.UTF8.GetString(result.RawBytes);
            var code = (int)response.StatusCode;
            result.IsSuccessful = code >= 200 && code < 300;
        }
    }
}
