/*
 * Clears cached state held by IStateService singletons. At construction it finds every concrete
 * IStateService class in its own assembly by reflection and keeps the instances the service
 * provider returns, so the set is fixed from then on.
 */
namespace belviTor.Mobile.Shared.Features.Common.StateManagement;

public class StateManager
{
    private readonly IServiceProvider _serviceProvider;
    private readonly IList<IStateService> _registeredServices;

    public StateManager(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
        _registeredServices = AllStateServices;
    }

    public void ClearAllStates()
    {
        foreach (var service in _registeredServices)
        {
            service.ClearState();
        }
    }

    public void ClearState<T>() where T : IStateService
    {
        // Matches the exact runtime type, so passing an interface or base type as T finds nothing
        // and nothing is cleared.
        _registeredServices.FirstOrDefault(service => service.GetType() == typeof(T))?.ClearState();
    }

    private IList<IStateService> AllStateServices
    {
        get
        {
            var stateServiceType = typeof(IStateService);
            var implementations = System.Reflection.Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => stateServiceType.IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .ToList();

            var services = new List<IStateService>();

            foreach (var implementation in implementations)
            {
                var service = (IStateService?)_serviceProvider.GetService(implementation);
                // Types not registered in the container resolve to null and are skipped, so their
                // state is never cleared here.
                if (service != null)
                    services.Add(service);
            }

            return services;
        }
    }
}
