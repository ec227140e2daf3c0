/*
 * Production line as the API returns it: numeric id and name.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class ProductionLineDto
{
    public int Id { get; set; }
    public required string Name { get; set; }
}
