/*
 * Registers the HTTP client services for the mobile app's API in the DI container, pairing each
 * shared interface with its implementation from this project. Every registration is scoped, so
 * code resolving one of these interfaces within the same scope shares one instance.
 * AddHttpServices must run on the service collection before the container is built, or none of
 * these interfaces will resolve.
 */
using belviTor.Mobile.Features.Account.Services;
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Features.Indexes;
using belviTor.Mobile.Features.Machines.Services;
using belviTor.Mobile.Features.Paintshop.Services;
using belviTor.Mobile.Features.Printing.Http;
using belviTor.Mobile.Features.ProductionLines;
using belviTor.Mobile.Features.Protocols.Services;
using belviTor.Mobile.Features.StorageUnits.Services;
using belviTor.Mobile.Features.Tasks.Services;
using belviTor.Mobile.Shared.Features.Account.Services;
using belviTor.Mobile.Shared.Features.Common.Services.Http;
using belviTor.Mobile.Shared.Features.Index.Services;
using belviTor.Mobile.Shared.Features.Machines.Services;
using belviTor.Mobile.Shared.Features.Paintshop.Services;
using belviTor.Mobile.Shared.Features.Printing.Http;
using belviTor.Mobile.Shared.Features.ProductionLines;
using belviTor.Mobile.Shared.Features.Protocols.Services;
using belviTor.Mobile.Shared.Features.StorageUnits.Services;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Microsoft.Extensions.DependencyInjection;

namespace belviTor.Mobile.Features.Common.Http;

/// <summary>
/// Zawiera metody rozszerzające do rejestrowania usług HTTP w kontenerze DI.
/// </summary>
public static class HttpDependencyInjection
{
	/// <summary>
	/// Dodaje wszystkie usługi HTTP potrzebne do komunikacji z API aplikacji mobilnej do kolekcji serwisów.
	/// </summary>
	/// <param name="services">Serwis używany do rejestrowania usług w kontenerze DI.</param>
	public static void AddHttpServices(this IServiceCollection services)
	{
		// IndexHttpService, MachinesHttpService, PaintshopHttpService and PrintingHttpService
		// derive from BaseHttpService, but IBaseHttpService is registered on its own here. Code
		// that depends on the base interface therefore gets a separate BaseHttpService instance,
		// not one of the feature services. A new feature service needs its own line here with the
		// same scoped lifetime.
		services.AddScoped<IBaseHttpService, BaseHttpService>();
		services.AddScoped<IAccountHttpService, AccountHttpService>();
		services.AddScoped<ITaskHttpService, TaskHttpService>();
		services.AddScoped<IMachinesHttpService, MachinesHttpService>();
		services.AddScoped<IIndexHttpService, IndexHttpService>();
		services.AddScoped<IProdLineHttpService, ProdLineHttpService>();
		services.AddScoped<IStorageUnitHttpService, StorageUnitHttpService>();
		services.AddScoped<IProtocolHttpService, ProtocolHttpService>();
		services.AddScoped<IPrintingHttpService, PrintingHttpService>();
		services.AddScoped<IPaintshopHttpService, PaintshopHttpService>();
	}
}
