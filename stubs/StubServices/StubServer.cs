// Stand-in for the outside services the parts call (radio service, event collector, quiz service,
// cloud storage and its sign-in token endpoint): one HTTP server on a port of 127.0.0.1 that picks
// the service by the request's Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StubServices
{
    /// <summary>
    /// One request as the server received it.
    /// </summary>
    public class StubRequest
    {
        public string Method { get; set; }
        public string Host { get; set; }
        public string PathAndQuery { get; set; }
        public byte[] Body { get; set; }

        public string BodyText
        {
            get { return Encoding.UTF8.GetString(Body); }
        }
    }

    /// <summary>
    /// What a service answers: status, content type and body.
    /// </summary>
    public class StubResponse
    {
        public int Status = 200;
        public string ContentType = "text/xml; charset=utf-8";
        public byte[] Body = new byte[0];

        public static StubResponse Text(int status, string contentType, string text)
        {
            return new StubResponse { Status = status, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
        }
    }

    public class StubServer
    {
        /// <summary>
        /// The https hosts that this process's requests are sent to the server for.
        /// </summary>
        public static readonly string[] HttpsHosts = { "quizservice.example", "apis.live.net", "login.live.com" };

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<StubRequest> _received = new List<StubRequest>();

        public int Port { get; private set; }
        public RadioService Radio { get; private set; }
        public QuizService Quiz { get; private set; }
        public CloudStorage Storage { get; private set; }

        public static string DataFolder
        {
            // CodeBase, not Location: test runners may run a shadow copy elsewhere.
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(StubServer).Assembly.CodeBase).LocalPath), "data"); }
        }

        /// <summary>
        /// Starts the server on the given port, or on a free one when port is 0.
        /// </summary>
        public static StubServer Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            var server = new StubServer { Port = port };
            server.Radio = new RadioService(DataFolder);
            server.Quiz = new QuizService(DataFolder);
            server.Storage = new CloudStorage();
            // Mono's HttpListener matches prefixes against the Host header, which names the
            // service, so every host is taken on this port.
            server._listener.Prefixes.Add(string.Format("http://*:{0}/", port));
            server._listener.Start();
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// Every request received so far, in order.
        /// </summary>
        public List<StubRequest> Received
        {
            get { lock (_received) { return new List<StubRequest>(_received); } }
        }

        /// <summary>
        /// Sends this process's requests to the server: http hosts through the default proxy, the
        /// https hosts by registering a creator that rewrites them to plain http through the proxy.
        /// </summary>
        public void RouteThisProcess()
        {
            var proxy = new WebProxy("http://127.0.0.1:" + Port + "/");
            WebRequest.DefaultWebProxy = proxy;
            foreach (string host in HttpsHosts)
            {
                WebRequest.RegisterPrefix("https://" + host + "/", new HttpsToStub(proxy));
            }
        }

        private class HttpsToStub : IWebRequestCreate
        {
            private readonly IWebProxy _proxy;

            public HttpsToStub(IWebProxy proxy)
            {
                _proxy = proxy;
            }

            public WebRequest Create(Uri uri)
            {
                WebRequest request = WebRequest.CreateDefault(new Uri("http://" + uri.Host + uri.PathAndQuery));
                request.Proxy = _proxy;
                return request;
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            string host = context.Request.Url.Host;
            var request = new StubRequest
            {
                Method = context.Request.HttpMethod,
                Host = host,
                PathAndQuery = context.Request.Url.PathAndQuery,
                Body = body.ToArray()
            };
            lock (_received)
            {
                _received.Add(request);
            }
            Console.WriteLine("{0} {1} {2}", request.Method, request.Host, request.PathAndQuery);

            StubResponse response;
            try
            {
                response = Dispatch(request, context.Request);
            }
            catch (Exception ex)
            {
                response = StubResponse.Text(500, "text/plain", ex.Message);
            }

            context.Response.StatusCode = response.Status;
            context.Response.ContentType = response.ContentType;
            context.Response.ContentLength64 = response.Body.Length;
            context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
            context.Response.Close();
        }

        private StubResponse Dispatch(StubRequest request, HttpListenerRequest raw)
        {
            switch (request.Host)
            {
                case "radio.example":
                    return Radio.Answer(request);
                case "www.bing.com":
                    // The event collector keeps every post; Received holds it.
                    return request.PathAndQuery.StartsWith("/dict/xls.aspx")
                        ? new StubResponse()
                        : StubResponse.Text(404, "text/plain", "not found");
                case "quizservice.example":
                    return Quiz.Answer(request);
                case "apis.live.net":
                    return Storage.Answer(request, raw.Headers["Authorization"]);
                case "login.live.com":
                    return Storage.AnswerToken(request);
                default:
                    return StubResponse.Text(404, "text/plain", "no stand-in for " + request.Host);
            }
        }

        public static void Main(string[] args)
        {
            StubServer server = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("stand-in services listening on 127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
