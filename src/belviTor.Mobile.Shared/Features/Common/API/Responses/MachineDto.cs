/*
 * Holds a machine's id, required name, description, icon class and guid, plus the id, name, color
 * and department of its production line.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class MachineDto
{
    public int Id { get; set; }
    public required string Name { get; set; }
    public string? Description { get; set; }
    public string? IconCssClass { get; set; }
    public int ProductionLineId { get; set; }
    public string? ProductionLineName { get; set; }
    public string? ProductionLineColorHex { get; set; }
    public string? ProductionLineDepartmentName { get; set; }
    public string? Guid { get; set; }
}
