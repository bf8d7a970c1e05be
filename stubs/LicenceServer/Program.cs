// Always-refusing stand-in for the product's licence server, which cannot be had.
// Answers every request (any path, any method, any body) with HTTP 200 and
// {"Code":1,"Msg":"refused","Data":null}; it never grants anything.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace LicenceServer
{
    internal static class Program
    {
        private const string RefusalJson = "{\"Code\":1,\"Msg\":\"refused\",\"Data\":null}";

        private static int Main(string[] args)
        {
            int port = 8765;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("usage: LicenceServer.exe [port]");
                return 2;
            }

            string prefix = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("licence server stand-in listening on " + prefix + ", refusing every request");
            Console.Out.Flush();

            byte[] body = Encoding.UTF8.GetBytes(RefusalJson);
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception e) { Console.Error.WriteLine("accept failed: " + e.Message); continue; }

                try
                {
                    var req = ctx.Request;
                    Console.WriteLine(req.HttpMethod + " " + req.Url.AbsolutePath);
                    Console.Out.Flush();
                    if (req.HasEntityBody)
                        using (var input = req.InputStream)
                            input.CopyTo(Stream.Null);

                    var resp = ctx.Response;
                    resp.StatusCode = 200;
                    resp.ContentType = "application/json";
                    resp.ContentLength64 = body.Length;
                    resp.OutputStream.Write(body, 0, body.Length);
                    resp.OutputStream.Close();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("request failed: " + e.Message);
                    try { ctx.Response.Abort(); } catch { }
                }
            }
        }
    }
}
