/*
 * A test fixture that starts TestWebApp through run.sh on a free loopback port and fetches pages
 * from it. For a router other than Default, the constructor copies the site to a temp folder,
 * rewrites the Router key in the copy's Web.config and lets the caller add files before the server
 * starts. Get retries until the site answers, Body also checks the status code, and Dispose stops
 * the server and deletes any copy. The subclasses serve as xunit class fixtures, so each test
 * class shares one server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace dradaro.QMVC.Tests
{
    /// <summary>
    /// 用 run.sh（nginx + fastcgi-mono-server4）在空闲的本机端口上服务 TestWebApp；Router 不是 Default 时服务网站的一份副本
    /// </summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// Found by walking up from the test output folder to the directory that holds run.sh.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly string Folder = Path.Combine(Root, "src/TestWebApp");
        /// <summary>
        /// The temp copy of the site; it is null when the Default router serves the original
        /// folder.
        /// </summary>
        readonly string copy;
        readonly Process server;
        readonly HttpClient client = new HttpClient();

        public Site(string router, Action<string> prepare = null)
        {
            if (router != "Default")
            {
                copy = Path.Combine(Path.GetTempPath(), "qmvc-site-" + Guid.NewGuid().ToString("N"));
                Run("cp", "-r", Folder, copy);
                Folder = copy;
                string config = Path.Combine(Folder, "Web.config");
                // Only the exact text key="Router" value="Default" is replaced; if Web.config
                // words the key any other way, the router stays unchanged.
                File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"Router\" value=\"Default\"", "key=\"Router\" value=\"" + router + "\""));
                if (prepare != null)
                    prepare(Folder);
            }
            int port = FreePort();
            client.BaseAddress = new Uri("http://127.0.0.1:" + port);
            server = Process.Start(new ProcessStartInfo("bash", "\"" + Root + "/run.sh\" " + port + " \"" + Folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Standard output is redirected and read asynchronously, so a full output pipe cannot
            // stall the script.
            server.BeginOutputReadLine();
        }

        /// <summary>
        /// 第一个请求等网站启动（nginx 未起时连接失败，fastcgi 未起时 502）
        /// </summary>
        public HttpResponseMessage Get(string url)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    HttpResponseMessage response = client.GetAsync(url).Result;
                    // A 502 means fastcgi is not up yet, so it is retried; from the 121st try on,
                    // any response is returned.
                    if (response.StatusCode != HttpStatusCode.BadGateway || i >= 120)
                        return response;
                }
                catch (AggregateException) when (i < 120)
                {
                }
                // Connection failures are retried every 500 ms, about a minute in all; once i
                // reaches 120 the exception filter fails and the AggregateException escapes.
                Thread.Sleep(500);
            }
        }

        public string Body(string url, HttpStatusCode status = HttpStatusCode.OK)
        {
            HttpResponseMessage response = Get(url);
            string body = response.Content.ReadAsStringAsync().Result;
            Xunit.Assert.True(status == response.StatusCode, url + ": " + response.StatusCode + "\n" + body);
            return body;
        }

        public void Dispose()
        {
            // Sends TERM to the bash process running run.sh, then waits up to 20 seconds for it to
            // exit.
            Run("kill", "-TERM", server.Id.ToString());
            server.WaitForExit(20000);
            if (copy != null)
                Directory.Delete(copy, true);
        }

        public static void Run(string file, params string[] args)
        {
            // Each argument is wrapped in double quotes so that paths with spaces stay whole; the
            // call blocks until the command exits.
            Process.Start(file, "\"" + string.Join("\" \"", args) + "\"").WaitForExit();
        }

        /// <summary>
        /// run.sh 用端口和端口+1（fastcgi）
        /// </summary>
        static int FreePort()
        {
            while (true)
            {
                // Port 0 lets the OS pick a free port.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // If port+1 is taken, the SocketException is swallowed and the loop picks a new
                // port.
                TcpListener next = new TcpListener(IPAddress.Loopback, port + 1);
                try
                {
                    next.Start();
                    next.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    // Both listeners are stopped before returning, so run.sh can bind the two
                    // ports.
                    listener.Stop();
                }
            }
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one folder at a time; TrimEnd('/') keeps GetDirectoryName from returning
            // the same folder when the path ends in a slash.
            while (!File.Exists(Path.Combine(dir, "run.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    public class DefaultSite : Site
    {
        public DefaultSite() : base("Default") { }
    }

    public class MyRouterSite : Site
    {
        public MyRouterSite() : base("MyRouter") { }
    }

    /// <summary>
    /// Router=APPS，另加测试用的 APPS/Probe 与 enable="false" 的 APPS/Off
    /// </summary>
    public class AppsSite : Site
    {
        /// <summary>
        /// Runs against the temp copy before run.sh starts, so the original site folder is never
        /// changed.
        /// </summary>
        public AppsSite() : base("APPS", folder =>
        {
            Run("cp", "-r", Path.Combine(Root, "tests/dradaro.QMVC.ProbeApp"), Path.Combine(folder, "APPS/Probe"));
            Directory.CreateDirectory(Path.Combine(folder, "APPS/Off"));
            File.WriteAllText(Path.Combine(folder, "APPS/Off/app.config"),
                "<app name=\"Off\" version=\"1\" copyright=\"\" appProviderClass=\"Off\" assembly=\"file:Missing.dll\" enable=\"false\" />");
        })
        {
        }
    }
}
