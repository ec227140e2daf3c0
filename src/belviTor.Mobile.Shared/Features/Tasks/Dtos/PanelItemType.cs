/*
 * Categories of panel item: machine, basic, or anything else.
 */
namespace belviTor.Mobile.Shared.Features.Tasks.Dtos;

public enum PanelItemType
{
    Machine,
    Basic,
    Other,
}
