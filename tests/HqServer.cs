/*
 * Hosts the Web API, as WebApiConfig.Register configures it, on an in-memory HttpServer, with one
 * database file in a new temp folder per instance. The constructor sets the static connection
 * string, reads the store number into SharedObjects from a new data context, and only then
 * registers routes and signs in the operator client. Helpers build JSON or zipped request bodies
 * and read plain or zipped JSON responses, asserting success first. Because the connection string
 * and store number are static, the assembly attribute turns off parallel tests so two servers
 * never overwrite each other's settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using Dallerel.Helper.HelperClasses;
using Dallerel.Helper.Setting;
using Dallerel.Singleton;
using MSPOSL2S;
using Newtonsoft.Json;
using SeldaVia.Hq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hq.Tests
{
    /// <summary>
    /// The program as WebApiConfig.Register joins it, on an in-memory HttpServer and a fresh stand-in database.
    /// </summary>
    public class HqServer : IDisposable
    {
        /// <summary>
        /// A GUID folder name gives each instance its own database file.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "hq-test-" + Guid.NewGuid().ToString("N"));
        private readonly HttpServer _server;

        public HqServer()
        {
            Directory.CreateDirectory(_folder);
            // The static setting is assigned before the data context below is created.
            SettingHelper.SettingModel.ConnectionString = "Data Source=" + Path.Combine(_folder, "hq.db");
            using (var context = MsPosDataClassesDataContext.Create())
                SharedObjects.StoreNumber = context.FnGetStoreID();
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            _server = new HttpServer(config);
            // The default client signs in as the operator; Login builds more clients over the same
            // server for other users.
            Client = Login("operator", "operator-pass");
        }

        public HttpClient Client { get; }

        public HttpClient Login(string userName, string password)
        {
            // Passing false means disposing a client leaves the in-memory server running; only
            // Dispose stops it.
            var client = new HttpClient(_server, false) { BaseAddress = new Uri("http://localhost/Api/Hq/") };
            // With a null user no Authorization header is sent, giving an anonymous client.
            if (userName != null)
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
            return client;
        }

        public MsPosDataClassesDataContext Data() => MsPosDataClassesDataContext.Create();

        public static HttpContent Zip(string text) => new StringContent(CompressHelper.ZipToBase64(text));

        public static HttpContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

        public static T Read<T>(HttpResponseMessage response)
        {
            // The response body is used as the failure message.
            Assert.True(response.IsSuccessStatusCode, response.Content.ReadAsStringAsync().Result);
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The body is a JSON string holding base64 compressed JSON, so it is read, unzipped and
        /// then deserialized.
        /// </summary>
        public static T Unzip<T>(HttpResponseMessage response) => JsonConvert.DeserializeObject<T>(CompressHelper.UnzipFromBase64(Read<string>(response)));

        /// <summary>
        /// Blocks on .Result, so each call completes before the test goes on.
        /// </summary>
        public HttpResponseMessage Get(string path) => Client.GetAsync(path).Result;

        public HttpResponseMessage Post(string path, HttpContent content) => Client.PostAsync(path, content).Result;

        public void Dispose()
        {
            _server.Dispose();
            // An IOException is swallowed so a locked file cannot fail the test, which can leave
            // the folder behind.
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
