using belviTor.Mobile.Features.Common.Http;
using belviTor.Mobile.Features.Printing;
using belviTor.Mobile.Features.WebSocket;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.Printing;
using Microsoft.Extensions.DependencyInjection;

namespace belviTor.Mobile;

/// <summary>
/// Zawiera metody rozszerzające do rejestrowania usług aplikacji mobilnej w kontenerze DI.
/// </summary>
public static class MauiDependencyInjection
{
	/// <summary>
	/// Dodaje usługi HTTP, drukowanie etykiet oraz połączenia z hubami zadań i protokołów.
	/// </summary>
	/// <param name="services">Serwis używany do rejestrowania usług w kontenerze DI.</param>
	public static void AddMaui(this IServiceCollection services)
	{
		services.AddHttpServices();
		services.AddScoped<IPrintService, PrintService>();
		services.AddScoped<IWebSocketService, SignalRService>();
		services.AddScoped<IWebSocketProtocolHubService, SignalRProtocolHubService>();
	}
}
