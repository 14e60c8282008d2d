// Replacement for the event hub client: each event is appended as one line to
// LleapEventHub.log in the temp folder instead of being sent.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

using Zalrevel.Events.Models.Enums;

namespace Lleap.EventHub.Handler.Services.LleapEventHubHandler
{
    public class LleapEventHubHandlerService
    {
        private static readonly object logLock = new object();
        private static LleapEventHubHandlerService instance;

        private readonly AssemblyName application;

        private LleapEventHubHandlerService(Assembly assembly)
        {
            application = assembly.GetName();
        }

        public static LleapEventHubHandlerService Instance(Assembly assembly) => instance = new LleapEventHubHandlerService(assembly);

        public static LleapEventHubHandlerService Instance() => instance;

        public Task SendApplicationSessionStartEventAsync() => Send("ApplicationSessionStart", string.Empty);

        public Task SendApplicationSessionEndEventAsync(AppEndCause cause) => Send("ApplicationSessionEnd", cause.ToString());

        public Task SendGenericLogEventAsync(LogLevel level, string message, Exception exception) => Send("GenericLog", level + " " + message + " " + exception);

        public Task SendClickUserInteractionEventAsync(object sender, Type windowType) => Send("ClickUserInteraction", sender + " " + windowType);

        // Runs on the thread pool, so a caller that blocks the UI thread in Wait still gets it.
        private Task Send(string eventName, string details) => Task.Run(() =>
        {
            var line = string.Join("\t", DateTime.Now.ToString("o"), application.Name, application.Version, eventName, details.Replace(Environment.NewLine, " "));
            lock (logLock)
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "LleapEventHub.log"), line + Environment.NewLine);
            }
        });
    }
}
