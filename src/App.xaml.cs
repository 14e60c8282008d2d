/*
 * Runs the language selector's startup and shutdown. On startup it sends a session-start event
 * through the event hub singleton and shows the main window; on exit it sends a session-end event.
 * If startup throws, it logs the error, waits a bounded time for the send, and ends the process
 * with code 1.
 */
using System;
using System.Reflection;
using System.Windows;

using Zalrevel.Events.Models.Enums;

using Lleap.Common.Configs;
using Lleap.Common.Configs.SharedConfigurations;
using Lleap.EventHub.Handler.Services.LleapEventHubHandler;

namespace LanguageSelector
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // This is built before the try so the catch can use its web request timeout to bound
            // its wait.
            var timeouts = new ConfigStore().Build<ITimeouts>();

            try
            {
                base.OnStartup(e);

                // Only this call passes the executing assembly. The task is discarded, so the
                // window opens without waiting for the send.
                _ = LleapEventHubHandlerService.Instance(Assembly.GetExecutingAssembly()).SendApplicationSessionStartEventAsync().ConfigureAwait(false);

                Current.MainWindow = new MainWindow(LleapEventHubHandlerService.Instance());
                Current.MainWindow.Show();
            }
            catch (Exception ex)
            {
                // Blocks for at most WebRequestTimeoutMs so the log has time to go out before
                // Shutdown; the bool from Wait is ignored.
                _ = LleapEventHubHandlerService.Instance().SendGenericLogEventAsync(LogLevel.Error, ex.Message, ex).Wait(timeouts.WebRequestTimeoutMs);

                // No window was shown, so none closes to end the process; end it here.
                Current.Shutdown(1);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Blocks for up to 3000 ms so the end event can be sent before the process exits.
            _ = LleapEventHubHandlerService.Instance().SendApplicationSessionEndEventAsync(AppEndCause.Deselected).Wait(3000);

            base.OnExit(e);
        }
    }
}
