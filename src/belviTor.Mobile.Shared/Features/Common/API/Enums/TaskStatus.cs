/*
 * Task states with fixed values from 0 to 14. An unset TaskStatus reads as Failure, not
 * NotStarted, which is 4.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Enums;
public enum TaskStatus
{
    Failure = 0,
    Completed = 1,
    RequiresInspection = 2,
    InProgress = 3,
    NotStarted = 4,
    WaitingForPrevious = 5,
    WaitingForColor = 6,
    WaitingForWarehousePicking = 7,
    ReadyToBeTransferedToWarehouse = 8,
    Canceled = 9,
    Blocked = 10,
    Painting = 11,
    RepeatedPainting = 12,
    Picking = 13,
    ProcessError = 14,
}
