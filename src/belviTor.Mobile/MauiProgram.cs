using Microsoft.Extensions.Localization;
using belviTor.Mobile.Localization;
using belviTor.Mobile.Services;
using Sentry.Maui;
using belviTor.Mobile.Shared.Services.Permissions;
using belviTor.Mobile.Shared.Features.Common.Services.DeviceIdentification;
using belviTor.Mobile.Shared.Features.Common.Services.Nfc;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using System.Reflection;
using belviTor.Mobile.Features.WebSocket;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Platforms.Android;
using Microsoft.Extensions.Configuration;

namespace belviTor.Mobile;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
            })
            .UseSentry(options =>
            {
                options.Dsn = "https://examplePublicKey@o0.ingest.sentry.io/0";
                options.Debug = true;

                options.TracesSampleRate = 0.2;

                options.Experimental.EnableLogs = true;
            });

#if DEBUG
        builder.Services.AddBlazorWebViewDeveloperTools();
        builder.Logging.AddDebug();
#endif

        builder.Services.AddMauiBlazorWebView();

        var assembly = Assembly.GetExecutingAssembly();

        using var stream = assembly.GetManifestResourceStream("belviTor.Mobile.appsettings.json")!;

        var config = new ConfigurationBuilder()
            .AddJsonStream(stream)
            .Build();

        builder.Configuration.AddConfiguration(config);

        builder.Services.AddLocalizationStandalone(cfg => cfg.ResourcesPath = "Resources");

        builder.Services.AddHttpClient("belviTor.API", client =>
        {
            client.BaseAddress = new Uri(config["belviTor.API:BaseUrl"]!);
            client.Timeout = TimeSpan.FromSeconds(10);
        });

        builder.Services.AddBlazorCore();        
        builder.Services.AddMaui();

        builder.Services.AddSingleton<IWebSocketPaintshopHubService, SignalRPaintshopHubService>();
        builder.Services.AddSingleton<IPermissionService, MauiPermissionService>();
        builder.Services.AddSingleton<INfcService, NfcService>();
        builder.Services.AddSingleton<IDWScanner, DWScannerService>();
        builder.Services.AddTransient<IDeviceService, DeviceService>();
        builder.Services.AddTransient<IFormFactor, FormFactor>();

        return builder.Build();
    }
}
