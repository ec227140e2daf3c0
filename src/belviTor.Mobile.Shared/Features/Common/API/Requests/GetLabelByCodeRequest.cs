/*
 * Wraps one code string from the primary constructor; it can still be set later.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class GetLabelByCodeRequest(string code)
{
    public string Code { get; set; } = code;
}
