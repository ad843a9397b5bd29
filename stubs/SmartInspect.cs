// Stand-in for Gurock SmartInspect, a logging library that is not served here.
// Session writes timestamped lines to the console.
using System;

namespace Gurock.SmartInspect
{
    public class Session
    {
        public Session(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void LogMessage(string message) => Write(message);

        public void LogInt(string name, int value) => Write(name + " = " + value);

        public void LogException(Exception exception) => Write(exception.ToString());

        public void LogException(string title, Exception exception) => Write(title + ": " + exception);

        private void Write(string text) => Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{Name}] {text}");
    }
}
