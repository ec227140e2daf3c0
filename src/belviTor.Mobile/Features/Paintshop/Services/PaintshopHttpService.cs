/*
 * Sends the paint shop's hanger and queue commands to the API: adding to a hanger, repeating a
 * hanging, finishing a hanger, closing a queue and marking a hanger faulty. Each method builds a
 * relative URI under one shared prefix and hands its request object to the inherited PostAsync. It
 * then returns that call's Result unchanged.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Constants.Enums;
using belviTor.Mobile.Shared.Features.Paintshop.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace belviTor.Mobile.Features.Paintshop.Services;

/// <inheritdoc/>
public class PaintshopHttpService : BaseHttpService, IPaintshopHttpService
{
    /// <summary>
    /// Has no trailing '?', unlike the query-based prefixes in the index and machine services,
    /// because each action appends its own path segment starting with '/'.
    /// </summary>
    private const string _apiPrefix = "/v1/paint";

    public PaintshopHttpService(
        IHttpClientFactory httpClientFactory,
        AuthenticationStateProvider authStateProvider,
        ILogger<BaseHttpService> logger,
        IStringLocalizer<CommonRes> commonLoc) :
        base(httpClientFactory, authStateProvider, logger, commonLoc)
    {
    }

    /// <inheritdoc/>
	public async Task<Result> AddToHangerAsync(AddToHangerRequest request)
	{
		// Resolves to /v1/paint/add-to-hanger. The request is given to PostAsync as an object
		// rather than being encoded in the URI.
		Uri uri = new($"{_apiPrefix}/add-to-hanger", UriKind.Relative);

		return await PostAsync(uri, request);
    }

    /// <inheritdoc/>
	public async Task<Result> RepeatHangingAsync(RepeatHangingRequest request)
	{
		Uri uri = new($"{_apiPrefix}/repeat", UriKind.Relative);

		return await PostAsync(uri, request);
    }

    /// <inheritdoc/>
	public async Task<Result> FinishHangerAsync(FinishHangerRequest request)
	{
		Uri uri = new($"{_apiPrefix}/finish-hanger", UriKind.Relative);

		return await PostAsync(uri, request);
    }

    /// <inheritdoc/>
	public async Task<Result> CloseQueueAsync(CloseQueueRequest request)
	{
		Uri uri = new($"{_apiPrefix}/close-queue", UriKind.Relative);

		return await PostAsync(uri, request);
    }

    /// <inheritdoc/>
    public async Task<Result> MarkHangerAsFaultyAsync(MarkFaultyHangerRequest request)
    {
        // As with the other actions, the route is a fixed segment; only the request object differs
        // between calls.
        Uri uri = new($"{_apiPrefix}/mark-faulty", UriKind.Relative);

        return await PostAsync(uri, request);
    }
}
