/*
 * Holds an index record: its id, a required name, and optional identifier, description, system of
 * origin, process name and id, index type id and short unit of measure.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class IndexDto
{
    public int Id { get; set; }
    public required string Name { get; set; }
    public string? Identifier { get; set; }
    public string? Description { get; set; }
    public string? SystemOfOrigin { get; set; }
    public string? ProcessName { get; set; }
    public int? ProcessId { get; set; }
    public int? IndexTypeId { get; set; }
    public string? UnitOfMeasureShort { get; set; }
}
