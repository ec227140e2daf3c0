using belviTor.Mobile.Shared;
using belviTor.Mobile.Shared.Features.Common.Services.Nfc;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using BelvitorApi;
using Bunit;
using MauiHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.SignalR.Client;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace belviTor.Mobile.Tests;

/// <summary>
/// A fresh API stand-in (seeded state, its own ports) and the app joined as the host joins it,
/// rendered from the shared Routes; badges and scans go through the app's NFC and scanner services.
/// </summary>
public sealed class TestApp : IAsyncDisposable
{
    public const string Jan = "04A1B2C3";
    public const string Anna = "04D4E5F6";

    private readonly WebApplication _api;

    public BunitContext Context { get; } = new();
    public string ApiUrl { get; }
    public Store Store => _api.Services.GetRequiredService<Store>();
    public PrinterStandIn Printer => _api.Services.GetRequiredService<PrinterStandIn>();
    public IRenderedComponent<Routes> App { get; private set; } = null!;
    public NavigationManager Navigation => Context.Services.GetRequiredService<NavigationManager>();

    private TestApp(WebApplication api, string apiUrl, string? baseUrl)
    {
        _api = api;
        ApiUrl = apiUrl;
        var configuration = new ConfigurationManager();
        // bUnit's placeholders for authorization stand aside for the app's own registrations.
        foreach (var placeholder in Context.Services.Where(d => d.ImplementationType?.Name.StartsWith("Placeholder") == true).ToList())
            Context.Services.Remove(placeholder);
        Context.Services.AddAsMauiProgram(configuration);
        configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["belviTor.API:BaseUrl"] = baseUrl ?? apiUrl,
            ["WebSocket:HubUrl"] = $"{apiUrl}/hubs/tasks",
            ["WebSocket:ProtocolHubUrl"] = $"{apiUrl}/hubs/protocols",
            ["WebSocket:PaintshopHubUrl"] = $"{apiUrl}/hubs/paintshop",
        });
        Context.Services.AddSingleton<IConfiguration>(configuration);
        Context.JSInterop.Mode = JSRuntimeMode.Loose;
    }

    /// <param name="baseUrl">Where the app's HTTP services go, when not to the stand-in.</param>
    public static async Task<TestApp> StartAsync(string? baseUrl = null)
    {
        var api = BelvitorApiServer.Create(["--urls", "http://127.0.0.1:0", "--Printer:Port", "0", "--Printer:Output", Path.GetTempFileName()]);
        await api.StartAsync();
        var url = api.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        return new TestApp(api, url, baseUrl);
    }

    /// <summary>Renders the app at the given address.</summary>
    public IRenderedComponent<Routes> Open(string uri = "/")
    {
        Navigation.NavigateTo(uri);
        return App = Context.Render<Routes>();
    }

    /// <summary>Opens the app and signs in with the badge.</summary>
    public async Task<IRenderedComponent<Routes>> SignInAsync(string badge = Jan)
    {
        Open();
        await BadgeAsync(badge);
        WaitFor(() => Assert.EndsWith("/main-panel", Navigation.Uri));
        return App;
    }

    public Task BadgeAsync(string badge) =>
        App.InvokeAsync(() => Context.Services.GetRequiredService<INfcService>().OnNewTagDiscovered(null!, badge));

    public Task ScanAsync(string code) =>
        App.InvokeAsync(() => Context.Services.GetRequiredService<IDWScanner>().OnNewScan(new ScannerObject("LABEL-TYPE-QRCODE", code.ToLower())));

    public void Navigate(string uri) => App.InvokeAsync(() => Navigation.NavigateTo(uri));

    /// <summary>Retries the assertion on the renderer's thread until it passes or 10 s have gone.</summary>
    public void WaitFor(Action assertion)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        while (true)
        {
            try
            {
                App.InvokeAsync(assertion).GetAwaiter().GetResult();
                return;
            }
            catch (Exception) when (DateTime.UtcNow < until)
            {
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>Waits until the app's hub service is connected and a page listens to its event.</summary>
    public void WaitForHubListener<TService>(string eventName) where TService : notnull
    {
        WaitFor(() =>
        {
            Assert.NotNull(HubField<TService>(eventName));
            Assert.Equal(HubConnectionState.Connected, ((HubConnection)HubField<TService>("_hubConnection")!).State);
        });
    }

    /// <summary>A private field of the app's hub service: an event's handlers (null when no page listens) or its connection.</summary>
    public object? HubField<TService>(string name) where TService : notnull
    {
        var service = Context.Services.GetRequiredService<TService>();
        return service.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(service);
    }

    /// <summary>Takes the API stand-in down, as a server or network failure does.</summary>
    public async Task StopApiAsync()
    {
        // The app's hub connections would hold a graceful stop for its whole timeout.
        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(1));
        await _api.StopAsync(stop.Token);
    }

    /// <summary>Finds and clicks in one go, so no render comes between.</summary>
    public void Click(string selector) => App.InvokeAsync(() => App.Find(selector).Click()).GetAwaiter().GetResult();

    public async ValueTask DisposeAsync()
    {
        await Context.DisposeAsync();
        await StopApiAsync();
        await _api.DisposeAsync();
    }
}
