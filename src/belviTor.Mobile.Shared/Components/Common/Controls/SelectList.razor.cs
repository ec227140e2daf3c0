/*
 * Wraps a select element and reports the chosen item through OnSelect.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Components.Common.Controls
{
    public partial class SelectList
    {
        [Parameter]
        public List<ListItem> Items { get; set; } = [];

        [Parameter] 
        public EventCallback<ListItem> OnSelect { get; set; }
        [Parameter] 
        public ListItem SelectedItem { get; set; }
        public class ListItem
        {
            public int Id { get; set; }
            public required string Title { get; set; }
        }

        private async Task HandleChange(ChangeEventArgs e)
        {
            string selectedId = e.Value?.ToString();
            // Compares each Id as a string with the raw option value, so value "7" matches Id 7.
            // With no match, SelectedItem becomes null and OnSelect still fires with null.
            SelectedItem = Items.FirstOrDefault(item => item.Id.ToString() == selectedId);
            await OnSelect.InvokeAsync(SelectedItem);
        }
    }
}
