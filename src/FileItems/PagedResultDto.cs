/*
 * One page of results, plus the total count across all pages.
 */
namespace ValdeRa.ZalnoLor.FileManager.FileItems;

public class PagedResultDto<T>
{
    public IReadOnlyList<T> Items { get; set; } = [];
    public long TotalCount { get; set; }
}
