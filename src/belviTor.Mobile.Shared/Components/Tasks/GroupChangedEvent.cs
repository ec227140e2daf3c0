/*
 * Mutable event payload that pairs a group task with a quantity and a completion flag; TasksList
 * takes callbacks of this type through OnGroupChanged.
 */
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Components.Tasks;

public class GroupChangedEvent(GroupTasksDto groupTask, int quantity, bool fullyCompleted)
{
    public GroupTasksDto GroupTask { get; set; } = groupTask;
    public int Quantity { get; set; } = quantity;
    public bool FullyCompleted { get; set; } = fullyCompleted;
}
