/*
 * Generic HTTP calls to a full URI that send a request object and wrap the outcome in a Result,
 * which is typed when a response body is read.
 */
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.Common.Services.Http;

public interface IBaseHttpService
{
    Task<Result<TResponse>> PostAsync<TRequest, TResponse>(Uri url, TRequest request);
    Task<Result> PostAsync<TRequest>(Uri url, TRequest request);
    Task<Result<TResponse>> GetAsync<TRequest, TResponse>(Uri url, TRequest request);
}
