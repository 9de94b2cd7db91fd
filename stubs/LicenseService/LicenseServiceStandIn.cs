// Stand-in for the licence service, for tests and local runs: it refuses every request, so
// nothing can be registered or licensed against it.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace LicenseService
{
    /// <summary>
    /// Listens on one local prefix and answers every request with 403 and the same refusal.
    /// </summary>
    public sealed class LicenseServiceStandIn : IDisposable
    {
        /// <summary>
        /// Loopback only, so the stand-in is never reachable from another machine.
        /// </summary>
        public const string DefaultPrefix = "http://127.0.0.1:5085/";

        public const string Refusal = "refused: invalid request";

        private readonly HttpListener listener = new HttpListener();

        public void Start()
        {
            listener.Prefixes.Add(DefaultPrefix);
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// Stops listening and frees the port.
        /// </summary>
        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            byte[] body = Encoding.UTF8.GetBytes(Refusal);
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.ContentLength64 = body.Length;
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // Dispose makes GetContextAsync throw and the loop then ends; a client that
                    // hangs up mid-reply loses only its own reply.
                }
            }
        }
    }
}
