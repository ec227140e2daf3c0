/*
 * Keeps a one-based page counter for the pager markup. The first and previous buttons move it down
 * but never below 1, then report through OnPreviousPage. The next button moves it up with no upper
 * limit here and reports through OnNextPage. Each move sends a new PaginationMeta holding the page
 * and PageSize.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Components.Common.Controls;
public partial class Pagination : ComponentBase
{
    /// <summary>
    /// Starts at 1, and the markup disables the first and previous buttons while it equals 1.
    /// </summary>
    private int _currentPage = 1;

    [Parameter]
    public int PageSize { get; set; }

    [Parameter]
    public required EventCallback<PaginationMeta> OnPreviousPage { get; set; }

    [Parameter]
    public required EventCallback<PaginationMeta> OnNextPage { get; set; }

    public int CurrentPage() => _currentPage;

    /// <summary>
    /// Takes any value without a check, and no callback fires.
    /// </summary>
    public void SetPage(int currentPage) => _currentPage = currentPage;

    private async Task PreviousPageAsync()
    {
        if (_currentPage > 1)
        {
            _currentPage--;
        }

        await OnPreviousPage.InvokeAsync(new PaginationMeta(_currentPage, PageSize));
    }

    private async Task FirstPageAsync()
    {
        if (_currentPage > 1)
        {
            _currentPage = 1;
        }

        await OnPreviousPage.InvokeAsync(new PaginationMeta(_currentPage, PageSize));
    }

    private async Task NextPageAsync()
    {
        _currentPage++;

        await OnNextPage.InvokeAsync(new PaginationMeta(_currentPage, PageSize));
    }

    public class PaginationMeta
    {
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }

        public PaginationMeta(int currentPage, int pageSize)
        {
            CurrentPage = currentPage;
            PageSize = pageSize;
        }
    }
}
