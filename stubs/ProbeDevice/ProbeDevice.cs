// Stand-in: a plain stand-in of the probe device, on loopback, for the tests. It answers
// GET /single with the readings it is given and records each PUT /do_value/slot_0/ch_N.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ProbeDevice
{
    public class ProbeDevice : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public ProbeDevice()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            Port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            _listener.Start();
            Task.Run(Serve);
        }

        public int Port { get; }

        /// <summary>
        /// The answer to GET /single, such as "127.0.0.1;Room 1;23.50ºC;45.20%;1013.25hPa"; while
        /// it is null the device drops every request unanswered.
        /// </summary>
        public string Reading { get; set; }

        /// <summary>
        /// Milliseconds the device waits before it answers a request.
        /// </summary>
        public int Delay { get; set; }

        /// <summary>
        /// Each output command received: its path, its Authorization header and its body.
        /// </summary>
        public ConcurrentQueue<(string Path, string Authorization, string Body)> Commands { get; } = new ConcurrentQueue<(string, string, string)>();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                await Task.Delay(Delay);
                string reading = Reading;
                if (reading == null)
                {
                    context.Response.Abort();
                    continue;
                }

                string answer = "";
                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/single")
                    answer = reading;
                else if (context.Request.HttpMethod == "PUT" && context.Request.Url.AbsolutePath.StartsWith("/do_value/slot_0/ch_"))
                    using (var body = new StreamReader(context.Request.InputStream))
                        Commands.Enqueue((context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body.ReadToEnd()));
                else
                    context.Response.StatusCode = 404;

                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
