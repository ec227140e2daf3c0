/*
 * Client for the storage-unit endpoints: POST calls change a unit's location, shift its content
 * and unload it, while GET calls fetch one unit's details or a unit together with its tasks. Every
 * method builds a relative URI under the shared prefix and delegates to the base service's generic
 * GET or POST helpers, passing their Result back except in the details call.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.StorageUnits.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using System.Globalization;
using System.Text;

namespace belviTor.Mobile.Features.StorageUnits.Services;

public class StorageUnitHttpService : BaseHttpService, IStorageUnitHttpService
{
    const string _apiPrefix = "/v1/storageunits";

    public StorageUnitHttpService(IHttpClientFactory httpClientFactory, AuthenticationStateProvider authStateProvider, ILogger<BaseHttpService> logger, IStringLocalizer<CommonRes> commonLoc) : base(httpClientFactory, authStateProvider, logger, commonLoc)
    {
    }

    public async Task<Result<StorageUnitDto>> ChangeLocationAsync(ChangeStorageUnitLocationRequest request)
    {
        var url = new Uri($"{_apiPrefix}/change-location", UriKind.Relative);

        return await PostAsync<ChangeStorageUnitLocationRequest, StorageUnitDto>(url, request);
    }

    public async Task<StorageUnitDto?> GetStorageUnitDetailsAsync(GetByGuidRequest request)
    {
        var url = new Uri($"{_apiPrefix}?guid={request.Guid}", UriKind.Relative);

        var response = await GetAsync<GetByGuidRequest, StorageUnitDto>(url, request);

        // Only the payload is returned; the Result status is dropped, and the nullable return lets
        // a missing value come back as null.
        return response.Value;
    }
    public async Task<Result<StorageUnitDto>> GetWithTasksAsync(GetTasksRequest request)
    {
        // The query is built from every public property of the request's runtime type via
        // reflection. Null properties are skipped, so a request with Page=2 and Search=null gives
        // /v1/storageunits/tasks?Page=2& and the trailing ampersand stays.
        var sb = new StringBuilder($"{_apiPrefix}/tasks?");

        foreach (var prop in request.GetType().GetProperties())
        {
            var value = prop.GetValue(request, null);

            if (value is not null)
            {
                // Invariant culture keeps numbers and dates independent of the device locale (a
                // decimal 1.5 stays 1.5, not 1,5), and EscapeDataString encodes reserved
                // characters such as spaces or & inside values.
                sb.Append($"{prop.Name}={Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture)!)}&");
            }
        }
        var url = new Uri(sb.ToString(), UriKind.Relative);

        return await GetAsync<GetTasksRequest, StorageUnitDto>(url, request);
    }

    public async Task<Result> ShiftStorageUnitContentAsync(ShiftStorageUnitContentRequest request)
    {
        var url = new Uri($"{_apiPrefix}/shift", UriKind.Relative);

        return await PostAsync(url, request);
    }

    public async Task<Result> UnloadStorageUnitAsync(GetByGuidRequest request)
    {
        var url = new Uri($"{_apiPrefix}/unload", UriKind.Relative);

        return await PostAsync(url, request);
    }
}
