// Stand-in for the MAUI host: registers the app's services as MauiProgram.CreateMauiApp does, through
// the project's own registration methods and platform classes, with a working Preferences store.
using System.Collections.Concurrent;
using System.Reflection;
using belviTor.Mobile;
using belviTor.Mobile.Features.Common.DeviceIdentification;
using belviTor.Mobile.Features.WebSocket;
using belviTor.Mobile.Localization;
using belviTor.Mobile.Platforms.Android;
using belviTor.Mobile.Services;
using belviTor.Mobile.Shared.Features.Common.Services.DeviceIdentification;
using belviTor.Mobile.Shared.Features.Common.Services.Nfc;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Services;
using belviTor.Mobile.Shared.Services.Permissions;
using Microsoft.Maui.Storage;

namespace MauiHost;

public static class HostRegistration
{
    /// <summary>
    /// Adds the settings embedded in belviTor.Mobile (later sources still override them) and the
    /// services MauiProgram registers.
    /// </summary>
    public static void AddAsMauiProgram(this IServiceCollection services, IConfigurationBuilder configuration)
    {
        using (var stream = typeof(MauiDependencyInjection).Assembly.GetManifestResourceStream("belviTor.Mobile.appsettings.json")!)
        {
            configuration.Sources.Insert(0, new Microsoft.Extensions.Configuration.Memory.MemoryConfigurationSource
            {
                InitialData = new ConfigurationBuilder().AddJsonStream(stream).Build().AsEnumerable()
            });
        }

        PreferencesStore.Install();
        services.AddLocalizationStandalone(cfg => cfg.ResourcesPath = "Resources");
        services.AddHttpClient("belviTor.API", (sp, client) =>
        {
            client.BaseAddress = new Uri(sp.GetRequiredService<IConfiguration>()["belviTor.API:BaseUrl"]!);
            client.Timeout = TimeSpan.FromSeconds(10);
        });
        services.AddBlazorCore();
        services.AddMaui();

        services.AddSingleton<IWebSocketPaintshopHubService, SignalRPaintshopHubService>();
        services.AddSingleton<IPermissionService, MauiPermissionService>();
        services.AddSingleton<INfcService, NfcService>();
        services.AddSingleton<IDWScanner, DWScannerService>();
        services.AddTransient<IDeviceService, DeviceService>();
        services.AddTransient<IFormFactor, FormFactor>();

        // Each browser tab stands for one device running the app, so what the app keeps once per
        // process (the NFC reader, the scanner, the list states) is kept once per circuit here.
        for (var i = 0; i < services.Count; i++)
        {
            if (services[i] is { Lifetime: ServiceLifetime.Singleton, ImplementationType: { } type } && type.Namespace!.StartsWith("belviTor.Mobile"))
                services[i] = ServiceDescriptor.Scoped(services[i].ServiceType, type);
        }
    }

    /// <summary>MAUI's Preferences throw off a device; this keeps them in memory for the process.</summary>
    private sealed class PreferencesStore : IPreferences
    {
        private readonly ConcurrentDictionary<string, object?> _values = new();

        public static void Install() => typeof(Preferences)
            .GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, [new PreferencesStore()]);

        private static string Key(string key, string? sharedName) => $"{sharedName}/{key}";

        public bool ContainsKey(string key, string? sharedName = null) => _values.ContainsKey(Key(key, sharedName));

        public void Remove(string key, string? sharedName = null) => _values.TryRemove(Key(key, sharedName), out _);

        public void Clear(string? sharedName = null)
        {
            foreach (var key in _values.Keys.Where(k => k.StartsWith($"{sharedName}/")))
                _values.TryRemove(key, out _);
        }

        public void Set<T>(string key, T value, string? sharedName = null) => _values[Key(key, sharedName)] = value;

        public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
            _values.TryGetValue(Key(key, sharedName), out var value) && value is T typed ? typed : defaultValue;
    }
}
