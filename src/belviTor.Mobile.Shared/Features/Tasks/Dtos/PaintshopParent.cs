/*
 * Immutable pair of an optional group identifier and an optional colour.
 */
namespace belviTor.Mobile.Shared.Features.Tasks.Dtos;

public record PaintshopParent(string? GroupIdentifier, string? Color);
