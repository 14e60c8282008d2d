// Stand-in for the base window library: a plain Window that takes the event hub service.
using System.Windows;

using Lleap.EventHub.Handler.Services.LleapEventHubHandler;

namespace ZalrevelUserControlsPublic.Base.Windows
{
    public class LleapBaseWindow : Window
    {
        public LleapBaseWindow(LleapEventHubHandlerService lleapEventHubHandlerService)
        {
        }
    }
}
