/*
 * Contract for turning an item's id, structure settings and blob name into a link; the uploader
 * uses the download form for its image preview.
 */
namespace ValdeRa.ZalnoLor.FileManager.Blazor.Public.Services;

public interface IFileItemUrlProvider
{
    string GetDownloadUrl(Guid id, string? structureBaseUrl, bool structureIsPublicAccess, string blobName,
        Guid? tenantId, string? structureStorageProvider);

    string GetThumbnailUrl(Guid id, string? structureBaseUrl, bool structureIsPublicAccess, string? thumbnailBlobName,
        Guid? tenantId, string? structureStorageProvider);
}
