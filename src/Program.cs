/*
 * Runs the head-office service as a console host. It reads the local store number, then forwards
 * every HTTP request from an HttpListener into an in-memory Web API server and copies the reply
 * back. Main accepts requests one after another on its own thread, and each request is served on
 * the thread pool.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Dallerel.Helper.Setting;
using Dallerel.Singleton;
using MSPOSL2S;

namespace SeldaVia.Hq
{
    /// <summary>
    /// Starts the service: hands each request of an HttpListener on the Url setting to Web API.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The store number is read once, before listening starts, because queued requests take
            // it from SharedObjects.
            using (var context = MsPosDataClassesDataContext.Create())
                SharedObjects.StoreNumber = context.FnGetStoreID();

            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            // HttpMessageInvoker passes each request straight into the Web API pipeline in memory,
            // with no second network hop.
            var invoker = new HttpMessageInvoker(new HttpServer(config));

            var listener = new HttpListener();
            // HttpListener requires the Url prefix to end with a slash and throws otherwise.
            listener.Prefixes.Add(SettingHelper.SettingModel.Url);
            listener.Start();
            Console.WriteLine($"Head office {SharedObjects.StoreNumber} listening on {SettingHelper.SettingModel.Url}");
            while (true)
            {
                var listenerContext = listener.GetContext();
                // GetContext blocks until a request arrives; the task is not awaited, so Serve
                // handles its own errors and closes the response.
                Task.Run(() => Serve(invoker, listenerContext));
            }
        }

        private static async Task Serve(HttpMessageInvoker invoker, HttpListenerContext listenerContext)
        {
            var incoming = listenerContext.Request;
            var outgoing = listenerContext.Response;
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(incoming.HttpMethod), incoming.Url);
                if (incoming.HasEntityBody)
                    request.Content = new StreamContent(incoming.InputStream);
                foreach (var name in incoming.Headers.AllKeys)
                {
                    var values = incoming.Headers.GetValues(name);
                    // Content headers such as Content-Type are refused by the request header
                    // collection and go to the content instead; when there is no body, they are
                    // dropped.
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                        request.Content?.Headers.TryAddWithoutValidation(name, values);
                }

                using (var response = await invoker.SendAsync(request, CancellationToken.None))
                {
                    outgoing.StatusCode = (int)response.StatusCode;
                    // Multiple values of a header are joined with commas; of the content headers,
                    // only the type and the length reach the reply.
                    foreach (var header in response.Headers)
                        outgoing.AddHeader(header.Key, string.Join(",", header.Value));
                    if (response.Content != null)
                    {
                        outgoing.ContentType = response.Content.Headers.ContentType?.ToString();
                        var body = await response.Content.ReadAsByteArrayAsync();
                        outgoing.ContentLength64 = body.Length;
                        outgoing.OutputStream.Write(body, 0, body.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                outgoing.StatusCode = 500;
            }
            finally
            {
                // Close sends the response and frees the connection on both the success path and
                // the error path.
                outgoing.Close();
            }
        }
    }
}
