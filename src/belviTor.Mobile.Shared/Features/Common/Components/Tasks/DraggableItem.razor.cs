/*
 * Blazor parameters for a draggable wrapper around one item of type T and its child content.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Features.Common.Components.Tasks;

public partial class DraggableItem<T>
{
    /// <summary>
    /// Receives every attribute that matches no other parameter.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public dynamic DotnetObjectReference { get; set; } = null!;

    [Parameter]
    public T Item { get; set; } = default!;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public bool IsDroppedOnValidSection { get; set; } = false;
}
