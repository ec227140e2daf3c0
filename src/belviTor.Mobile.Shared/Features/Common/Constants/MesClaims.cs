/*
 * Claim type names for a user's card number, access token, full name and worker id.
 */
namespace belviTor.Mobile.Shared.Features.Common.Constants;

public static class MesClaims
{
    public const string AcsCardNumber = "AcsCardNumber";
    public const string AccessToken = "AccessToken";
    public const string FullName = "FullName";
    public const string WorkerId = "WorkerId";
}
