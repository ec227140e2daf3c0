/*
 * Client for the production-task API: POST endpoints assign tasks to machines or storage units,
 * change task, group and worker status, unload tasks and create extra tasks, while GET endpoints
 * list tasks and task groups and fetch details, assignment history and extra task types. Each
 * method composes a relative URI under the shared prefix and delegates to the base service's
 * generic GET or POST helpers; list queries are built by reflecting over the request's properties.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using System.Globalization;
using System.Text;

namespace belviTor.Mobile.Features.Tasks.Services;

public class TaskHttpService : BaseHttpService, ITaskHttpService
{
    const string _apiPrefix = "/v1/tasks";

    public TaskHttpService(IHttpClientFactory httpClientFactory, AuthenticationStateProvider authStateProvider, ILogger<BaseHttpService> logger, IStringLocalizer<CommonRes> commonLoc) : base(httpClientFactory, authStateProvider, logger, commonLoc)
    {
    }
    /// <summary>
    /// Action endpoints like this one return a plain Result with no payload, so callers can only
    /// check success or failure.
    /// </summary>
    public async Task<Result> AssignTaskToMachineAsync(AssignTaskToMachineRequest request)
    {
        var url = new Uri($"{_apiPrefix}/assign-to-machine", UriKind.Relative);

        return await PostAsync(url, request);
    }

    public async Task<Result> AssignTaskToStorageUnitAsync(AssignTaskToStorageUnitRequest request)
    {
        var url = new Uri($"{_apiPrefix}/assign-to-storage-unit", UriKind.Relative);

        return await PostAsync(url, request);
    }

    public async Task<Result> ChangeGroupStatusAsync(ChangeGroupStatusRequest request)
    {

        var url = new Uri($"{_apiPrefix}/change-group-status", UriKind.Relative);

        return await PostAsync(url, request);
    }

    public async Task<Result> ChangeStatusAsync(ChangeTaskStatusRequest request)
    {
        var url = new Uri($"{_apiPrefix}/change-status", UriKind.Relative);

        return await PostAsync(url, request);
    }

    public async Task<TaskListResponse> GetAllTasksAsync(GetTasksRequest request)
    {
        // Same reflective query builder as the grouped-task and storage-unit calls: each non-null
        // public property becomes Name=escaped-value& using invariant culture, and a request whose
        // properties are all null yields /v1/tasks? with an empty query.
        var sb = new StringBuilder(_apiPrefix + "?");

        foreach (var prop in request.GetType().GetProperties())
        {
            var value = prop.GetValue(request, null);

            if (value is not null)
            {
                sb.Append($"{prop.Name}={Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture)!)}&");
            }
        }
        var url = new Uri(sb.ToString(), UriKind.Relative);

        var response = await GetAsync<GetTasksRequest, TaskListResponse>(url, request);

        // When the payload is missing, an empty task list with a total of zero is returned, so
        // callers can bind to it without a null check; the Result status itself is dropped.
        return response.Value ?? new TaskListResponse(Array.Empty<ProductionTaskDto>(), 0);
    }

    public async Task<Result<IEnumerable<GroupTasksDto>>> GetGroupedTasksAsync(GetTasksRequest request)
    {
        // Same query building as above, but against the groups endpoint, and here the Result is
        // returned as is.
        var sb = new StringBuilder(_apiPrefix + "/groups?");

        foreach (var prop in request.GetType().GetProperties())
        {
            var value = prop.GetValue(request, null);

            if (value is not null)
            {
                sb.Append($"{prop.Name}={Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture)!)}&");
            }
        }
        var url = new Uri(sb.ToString(), UriKind.Relative);

        return await GetAsync<GetTasksRequest, IEnumerable<GroupTasksDto>>(url, request);
    }

    public async Task<Result<TaskGroupDto>> GetGroupDetailsAsync(GetByGuidRequest request)
    {

        // The guid is placed in the query string without escaping, and the request is also passed
        // to the base GET.
        var url = new Uri($"{_apiPrefix}/groups/details?guid={request.Guid}", UriKind.Relative);

        return await GetAsync<GetByGuidRequest, TaskGroupDto>(url, request);
    }

    /// <summary>
    /// Returns the base task directly without awaiting, so no extra async state machine is created.
    /// </summary>
    public Task<Result<ProductionTaskDto>> GetTaskDetailsAsync(GetByGuidRequest request)
    {
        var url = new Uri($"{_apiPrefix}/details?guid={request.Guid}", UriKind.Relative);

        return GetAsync<GetByGuidRequest, ProductionTaskDto>(url, request);
    }

    public async Task<Result<IEnumerable<TaskMachineAssignmentHistoryDto>>> GetTaskMachineAssignmentHistory(GetByGuidRequest req)
    {
        var url = new Uri($"{_apiPrefix}/history?guid={req.Guid}", UriKind.Relative);

        return await GetAsync<GetByGuidRequest, IEnumerable<TaskMachineAssignmentHistoryDto>>(url, req);
    }

    public async Task<Result> UnloadTaskFromStorageUnitAsync(GetByGuidRequest request)
    {
        var url = new Uri($"{_apiPrefix}/unload-from-storage-unit", UriKind.Relative);

        return await PostAsync(url, request);
    }

    /// <summary>
    /// This call and ChangeWorkStatus use the typed POST overload and return the ProductionTaskDto
    /// read from the response body.
    /// </summary>
    public async Task<Result<ProductionTaskDto>> CreateExtraTask(CreateExtraTaskRequest request)
    {
        var url = new Uri($"{_apiPrefix}/extra", UriKind.Relative);

        return await PostAsync<CreateExtraTaskRequest, ProductionTaskDto>(url, request);
    }
    /// <summary>
    /// The only GET in this class with no request object, so it uses the single-type GET overload.
    /// </summary>
    public Task<Result<IEnumerable<ExtraTaskTypeDto>>> GetExtraTaskTypes()
    {
        var url = new Uri($"{_apiPrefix}/extra/types", UriKind.Relative);

        return GetAsync<IEnumerable<ExtraTaskTypeDto>>(url);
    }
    /// <summary>
    /// Posts to change-worker-status and returns the task DTO from the response.
    /// </summary>
    public async Task<Result<ProductionTaskDto>> ChangeWorkStatus(ChangeWorkerStatusRequest request)
    {
        var url = new Uri($"{_apiPrefix}/change-worker-status", UriKind.Relative);

        return await PostAsync<ChangeWorkerStatusRequest, ProductionTaskDto>(url, request);
    }
}
