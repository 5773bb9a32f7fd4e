/*
 * Lets a user pick one image and stores it through the injected file service under StructureKey.
 * The result is kept for a preview and passed to the parent through OnImageUploaded. A pick that
 * is not an image is dropped with nothing stored and no callback raised.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using ValdeRa.ZalnoLor.FileManager.Blazor.Public.Services;
using ValdeRa.ZalnoLor.FileManager.FileItems;

namespace ValdeRa.ZalnoLor.FileManager.Blazor.Components.Upload;

public partial class QuickImageUploader
{
    // Photos are larger than InputFile's default limit of 500 KB.
    private const long MaxFileSize = 10 * 1024 * 1024;

    [Parameter]
    public string StructureKey { get; set; } = "General";

    [Parameter]
    public string? Placeholder { get; set; }

    [Parameter]
    public string? CssClass { get; set; }

    [Parameter]
    public EventCallback<FileItemDto> OnImageUploaded { get; set; }

    [Inject]
    private IFileItemAppService FileItemAppService { get; set; } = null!;

    [Inject]
    private IFileItemUrlProvider FileItemUrlProvider { get; set; } = null!;

    private FileItemDto? _uploadedItem;

    /// <summary>
    /// A public method called through a component reference does not re-render the component by
    /// itself, so StateHasChanged is needed for the preview to disappear.
    /// </summary>
    public void Clear()
    {
        _uploadedItem = null;
        StateHasChanged();
    }

    private async Task OnFileChange(InputFileChangeEventArgs e)
    {
        // The check uses the content type the browser reports, not the file name, so a .png sent
        // as text/plain is refused.
        if (!e.File.ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        // OpenReadStream throws once more than MaxFileSize bytes are read, which ends the upload
        // before anything is returned.
        await using var stream = e.File.OpenReadStream(MaxFileSize);
        _uploadedItem = await FileItemAppService.UploadAsync(StructureKey, e.File.Name, stream);
        await OnImageUploaded.InvokeAsync(_uploadedItem);
    }

    private string GetPreviewUrl(FileItemDto item)
    {
        return FileItemUrlProvider.GetDownloadUrl(item.Id, item.StructureBaseUrl, item.StructureIsPublicAccess,
            item.BlobName, item.TenantId, item.StructureStorageProvider);
    }
}
