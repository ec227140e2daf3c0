/*
 * Declares the card login call, whose result may be null.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.Account.Services;
public interface IAccountHttpService
{
    Task<LoginResult?> LoginAsync(CardLoginRequest request);
}
