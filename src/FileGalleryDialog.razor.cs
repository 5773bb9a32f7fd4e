/*
 * A dialog lets the user page through and search stored file items, optionally only images, and
 * pass one of them back to its parent. Items are loaded when parameters arrive while the dialog is
 * open and the list is empty. Search, paging and uploads change the page number and then reload.
 * Cancel and Confirm both clear the selection and the list, close the dialog through
 * IsOpenChanged, and then raise OnFileSelected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using ValdeRa.ZalnoLor.FileManager.Blazor;
using ValdeRa.ZalnoLor.FileManager.Blazor.Components.Upload;
using ValdeRa.ZalnoLor.FileManager.Blazor.Public.Services;
using ValdeRa.ZalnoLor.FileManager.FileItems;
using ValdeRa.VelneNix.Components.Actions;
using ValdeRa.VelneNix.Components.Inputs;
using ValdeRa.VelneNix.Components.Overlays;

namespace ValdeRa.ZalnoLor.FileManager.RichTextEditor.Components;

public partial class FileGalleryDialog : FileManagerComponentBase
{
    [Parameter]
    public bool IsOpen { get; set; }

    [Parameter]
    public EventCallback<bool> IsOpenChanged { get; set; }

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public string? Description { get; set; }

    [Parameter]
    public bool ImagesOnly { get; set; }

    [Parameter]
    public bool AllowUpload { get; set; } = true;

    [Parameter]
    public string? StructureKey { get; set; }

    [Parameter]
    public EventCallback<FileItemDto> OnFileSelected { get; set; }

    [Inject]
    private IFileItemUrlProvider FileItemUrlProvider { get; set; } = null!;

    [Inject]
    private IFileItemAppService FileItemAppService { get; set; } = null!;

    private QuickImageUploader? _quickImageUploaderRef;
    /// <summary>
    /// The list also works as a "not yet loaded" flag: Cancel and Confirm empty it so that the next
    /// open fetches fresh data.
    /// </summary>
    private List<FileItemDto> _fileItems = new();
    private FileItemDto? _selectedItem;
    private bool _isLoading;
    private bool _loadFailed;
    private int _currentPage = 1;
    private string? _searchKeyword;
    private int _totalCount;
    private int _totalPages;
    private const int PageSize = 12;

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        // An empty result also leaves the list empty, so every later parameter update while the
        // dialog is open starts another load.
        if (IsOpen && !_fileItems.Any())
        {
            await LoadFileItems();
        }
    }

    private async Task LoadFileItems()
    {
        _isLoading = true;
        _loadFailed = false;
        // The loading state is rendered before the await, so it shows while the service call runs.
        StateHasChanged();

        try
        {
            // Page 3 gives SkipCount (3-1)*12 = 24, which fetches items 25 to 36, newest first.
            var input = new GetFileListInput
            {
                Keyword = _searchKeyword,
                FileType = ImagesOnly ? FileTypes.FileType.Image : null,
                StructureKey = StructureKey ?? "General",
                IsTemp = false,
                SkipCount = (_currentPage - 1) * PageSize,
                MaxResultCount = PageSize,
                Sorting = "CreationTime DESC"
            };

            var result = await FileItemAppService.GetListAsync(input);
            _fileItems = result.Items.ToList();
            _totalCount = (int)result.TotalCount;
            // With 25 items, 25/12.0 = 2.08 rounds up to 3 pages. With 0 items there are 0 pages,
            // so NextPage does nothing.
            _totalPages = (int)Math.Ceiling(_totalCount / (double)PageSize);
        }
        catch
        {
            // Any exception is caught here, and _loadFailed is set for the markup. The total count
            // and page count keep their last values.
            _fileItems = new List<FileItemDto>();
            _loadFailed = true;
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    private async Task SearchFiles()
    {
        // Going back to page 1 stops the old skip count from pointing past the end of the filtered
        // results.
        _currentPage = 1;
        await LoadFileItems();
    }

    private async Task OnNewImageUploaded(FileItemDto uploadedFile)
    {
        // Refresh the gallery to show the new upload
        _currentPage = 1;
        // Page 1 is sorted newest first, so the fresh upload should appear at the front. The
        // selection holds the object passed in, not an entry taken from the list.
        await LoadFileItems();

        // Auto-select the newly uploaded image
        _selectedItem = uploadedFile;

        // Clear the compact uploader
        _quickImageUploaderRef?.Clear();

        StateHasChanged();
    }

    private async Task PrevPage()
    {
        // These guards keep the page number between 1 and _totalPages. _totalPages stays 0 until a
        // load succeeds.
        if (_currentPage > 1)
        {
            _currentPage--;
            await LoadFileItems();
        }
    }

    private async Task NextPage()
    {
        if (_currentPage < _totalPages)
        {
            _currentPage++;
            await LoadFileItems();
        }
    }

    private void SelectItem(FileItemDto item)
    {
        _selectedItem = item;
    }

    private async Task Cancel()
    {
        _selectedItem = null;
        _fileItems.Clear();
        await IsOpenChanged.InvokeAsync(false);
        // A null argument tells the parent that nothing was chosen.
        await OnFileSelected.InvokeAsync(null!);
    }

    private async Task Confirm()
    {
        // The selection is copied before it is cleared. If nothing was selected, Confirm also
        // passes null.
        var selected = _selectedItem;
        _selectedItem = null;
        _fileItems.Clear();
        await IsOpenChanged.InvokeAsync(false);
        await OnFileSelected.InvokeAsync(selected!);
    }

    private string GetThumbnailUrl(FileItemDto item)
    {
        // Items without a thumbnail blob fall back to the full download URL for the original blob.
        if (string.IsNullOrEmpty(item.ThumbnailBlobName))
        {
            return FileItemUrlProvider.GetDownloadUrl(
                item.Id,
                item.StructureBaseUrl,
                item.StructureIsPublicAccess,
                item.BlobName,
                item.TenantId,
                item.StructureStorageProvider);
        }

        return FileItemUrlProvider.GetThumbnailUrl(
            item.Id,
            structureBaseUrl: item.StructureBaseUrl,
            structureIsPublicAccess: item.StructureIsPublicAccess,
            thumbnailBlobName: item.ThumbnailBlobName,
            tenantId: item.TenantId,
            structureStorageProvider: item.StructureStorageProvider);
    }

    private string GetFileIcon(FileTypes.FileType fileType)
    {
        return fileType switch
        {
            FileTypes.FileType.Image => "🖼\uFE0F",
            FileTypes.FileType.Video => "🎬",
            FileTypes.FileType.Document => "📄",
            FileTypes.FileType.Audio => "🎵",
            _ => "📁"
        };
    }

    private string TruncateName(string name)
    {
        const int maxLength = 15;
        // Names longer than 15 characters are cut to 12 characters plus "...", so
        // "holiday-photo-01.png" becomes "holiday-phot...".
        return name.Length <= maxLength ? name : name.Substring(0, 12) + "...";
    }

    private string FormatFileSize(long bytes)
    {
        if (bytes == 0) return "0 B";
        string[] sizes = { "B", "KB", "MB", "GB" };
        double d = bytes;
        int i = 0;
        // 1,572,864 bytes becomes 1536 KB and then 1.5 MB, shown as "1.5 MB". The unit stops at
        // GB, so larger sizes show as large GB values.
        while (d >= 1024 && i < sizes.Length - 1) { d /= 1024; i++; }
        return $"{d:0.#} {sizes[i]}";
    }
}
