/*
 * Holds small shared services: gzip-plus-Base64 packing of text, the settings read from
 * settings.json beside the executable, a per-name cache of SmartInspect logging sessions, the
 * process-wide store number, and two marker attributes with no members.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Gurock.SmartInspect;
using Newtonsoft.Json;

namespace Dallerel.Helper.HelperClasses
{
    public static class CompressHelper
    {
        public static string ZipToBase64(string text)
        {
            using (var output = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so that it flushes its final
                // block and trailer into the memory stream; MemoryStream.ToArray still works after
                // the stream is closed.
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Reverses ZipToBase64; input that is not valid Base64 throws FormatException, and bytes
        /// that are not gzip throw when they are read.
        /// </summary>
        public static string UnzipFromBase64(string base64)
        {
            using (var zip = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
            using (var reader = new StreamReader(zip, Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}

namespace Dallerel.Helper.Setting
{
    public class UserSetting
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public int EmployeeId { get; set; }
        public List<string> Roles { get; set; } = new List<string>();
    }

    public class SettingModel
    {
        public string Url { get; set; }
        public string ProviderName { get; set; }
        public string ConnectionString { get; set; }
        public bool ShowClientRequestLogOnServer { get; set; }
        public List<UserSetting> Users { get; set; } = new List<UserSetting>();
    }

    public static class SettingHelper
    {
        /// <summary>
        /// Runs once, when SettingHelper is first used; a missing or unreadable settings.json
        /// surfaces as a TypeInitializationException, and the setter lets code replace the whole
        /// model later.
        /// </summary>
        public static SettingModel SettingModel { get; set; } = JsonConvert.DeserializeObject<SettingModel>(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json")));
    }
}

namespace Dallerel.EltarelLoggerCore
{
    public class LogHelper
    {
        public static LogHelper Instance { get; } = new LogHelper();

        private readonly ConcurrentDictionary<string, Session> _sessions = new ConcurrentDictionary<string, Session>();

        /// <summary>
        /// GetOrAdd keeps one Session per name across threads; under a race the factory may run
        /// twice, but only one Session is stored and both callers get it.
        /// </summary>
        public Session GetSmartSession(string name) => _sessions.GetOrAdd(name, n => new Session(n));
    }
}

namespace Dallerel.Singleton
{
    public static class SharedObjects
    {
        /// <summary>
        /// Zero until Program.Main sets it from FnGetStoreID, which happens before the listener
        /// starts.
        /// </summary>
        public static int StoreNumber { get; set; }
    }
}

namespace SeldaVia.Common.EltarelAttributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DynamicFilterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class HqFilterAttribute : Attribute
    {
    }
}
