/*
 * Serves fixed byte bodies over HTTP on a free loopback port, so the updater's config fetch and
 * downloads can be tested without a network. The constructor binds the listener and starts a
 * background loop. Tests fill Files or call Config before running the code under test, and Dispose
 * closes the listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace obdeTor.Tests
{
    // A config server on 127.0.0.1 that answers each path in Files, as the updater's i2info.ashx and download addresses do.
    public sealed class ConfigServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly string Url;

        public ConfigServer()
        {
            // Port 0 lets the OS pick a free port; the probe is stopped at once so that
            // HttpListener, which needs an explicit port in its prefix, can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, and returning here ends
                    // the task.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    byte[] body;
                    if (Files.TryGetValue(context.Request.Url.AbsolutePath, out body)) context.Response.OutputStream.Write(body, 0, body.Length);
                    else context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            });
        }

        public void Config(string path, string version, string updaterversion)
        {
            // Builds the XML reply: the version and updaterversion vary, while the download URLs
            // point back at this server's UpdaterSetup.exe and Client.zip paths.
            Files[path] = Encoding.UTF8.GetBytes("<result><version value=\"" + version + "\"/><updaterurl value=\"" + Url + "UpdaterSetup.exe\"/>"
                + "<updatername value=\"UpdaterSetup.exe\"/><clienturl value=\"" + Url + "Client.zip\"/><clientname value=\"TestClient\"/>"
                + "<clientargs value=\"brokerid=21\"/><updaterversion value=\"" + updaterversion + "\"/></result>");
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
