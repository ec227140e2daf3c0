/*
 * Registers StateManager and the three state services as singletons, so each resolve returns one
 * shared instance and StateManager clears the same objects other consumers receive.
 */
using Microsoft.Extensions.DependencyInjection;

namespace belviTor.Mobile.Shared.Features.Common.StateManagement;

public static class StateManagementDependencyInjection
{
    public static void AddStateManagementServices(this IServiceCollection services)
    {
        services.AddSingleton<StateManager>();
        services.AddSingleton<TasksListStateService>();
        services.AddSingleton<StorageUnitTasksStateService>();
        services.AddSingleton<GroupedTasksListStateService>();
    }
}
