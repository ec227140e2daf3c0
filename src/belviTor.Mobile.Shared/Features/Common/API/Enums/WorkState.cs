/*
 * Work progress states. The value 1 has no name, so casting 1 gives an unnamed value.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Enums;

public enum WorkState
{
    NotStarted = 0,
    InProgress = 2,
    Completed = 3,
}
