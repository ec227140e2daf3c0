/*
 * Bootstraps the MAUI application: the constructor loads XAML-declared resources, and each window
 * the platform requests is created hosting a new MainPage.
 */
using Microsoft.Extensions.Localization;
using Sentry.Protocol.Envelopes;
using Microsoft.Extensions.Configuration;
using belviTor.Mobile.Services;
using Microsoft.Maui.Devices.Sensors;

namespace belviTor.Mobile
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            return new Window(new MainPage());
        }
    }
}
