/*
 * Wraps one guid string from the primary constructor; it can still be set afterwards.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class GetByGuidRequest(string guid)
{
    public string Guid { get; set; } = guid;
}
