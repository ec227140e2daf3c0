using belviTor.Mobile.Features.Auth;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.StateManagement;
using Blazored.Toast;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;

namespace belviTor.Mobile;

/// <summary>
/// Zawiera metody rozszerzające do rejestrowania usług Blazora w kontenerze DI.
/// </summary>
public static class BlazorCoreDependencyInjection
{
	/// <summary>
	/// Dodaje autoryzację z własnym dostawcą stanu uwierzytelnienia, powiadomienia, MudBlazor, menu kontekstowe i stany list.
	/// </summary>
	/// <param name="services">Serwis używany do rejestrowania usług w kontenerze DI.</param>
	public static void AddBlazorCore(this IServiceCollection services)
	{
		services.AddAuthorizationCore();
		services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
		services.AddBlazoredToast();
		services.AddMudServices();
		services.AddScoped<ContextMenuBuilder>();
		services.AddStateManagementServices();
	}
}
