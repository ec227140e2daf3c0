using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace belviTor.Mobile.Localization;

/// <summary>
/// Zawiera metody rozszerzające do rejestrowania lokalizacji z tej biblioteki w kontenerze DI.
/// </summary>
public static class LocalizationDependencyInjection
{
	/// <summary>
	/// Dodaje lokalizację. Klasy zasobów tej biblioteki czytają swoje teksty spod pełnej nazwy klasy,
	/// tak jak ich klasy Designer, a pozostałe zestawy spod <see cref="LocalizationOptions.ResourcesPath"/>.
	/// </summary>
	public static void AddLocalizationStandalone(this IServiceCollection services, Action<LocalizationOptions> setupAction)
	{
		services.AddLocalization(setupAction);
		services.AddSingleton<IStringLocalizerFactory, StandaloneStringLocalizerFactory>();
	}

	private sealed class StandaloneStringLocalizerFactory(IOptions<LocalizationOptions> options, ILoggerFactory loggerFactory)
		: ResourceManagerStringLocalizerFactory(options, loggerFactory)
	{
		protected override string GetResourcePrefix(TypeInfo typeInfo) =>
			typeInfo.Assembly == typeof(LocalizationDependencyInjection).Assembly ? typeInfo.FullName! : base.GetResourcePrefix(typeInfo);
	}
}
