/*
 * Renders a button with the given icon and passes each click to the parent through OnClick,
 * awaiting the parent's handler.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Components.Common.Controls
{
    public partial class FloatingButton 
    {
        [Parameter]
        public required string IconName { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; } = new();

        private async Task HandleClickAsync()
        {
            await OnClick.InvokeAsync();
        }
    }
}
