// Stand-in for the MAUI BlazorWebView host and the scanner device: a Blazor Web App (interactive
// server, no prerendering) that registers the app's services as MauiProgram does, renders the shared
// Routes with the assets of wwwroot/index.html and shows a device bar for the NFC reader and scanner.
using MauiHost;
using MauiHost.Components;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddAsMauiProgram(builder.Configuration);
builder.Services.AddRazorComponents().AddInteractiveServerComponents();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
