/*
 * Builds the link for a file item's download or thumbnail. It returns either a direct URL under
 * the structure's base URL or an API route keyed by the item id.
 */
namespace ValdeRa.ZalnoLor.FileManager.Blazor.Public.Services;

/// <summary>
/// A public structure's files are served under its base URL; any other goes through the File Manager API.
/// </summary>
public class FileItemUrlProvider : IFileItemUrlProvider
{
    public string GetDownloadUrl(Guid id, string? structureBaseUrl, bool structureIsPublicAccess, string blobName,
        Guid? tenantId, string? structureStorageProvider)
    {
        return GetUrl(id, structureBaseUrl, structureIsPublicAccess, blobName, "download");
    }

    public string GetThumbnailUrl(Guid id, string? structureBaseUrl, bool structureIsPublicAccess, string? thumbnailBlobName,
        Guid? tenantId, string? structureStorageProvider)
    {
        return GetUrl(id, structureBaseUrl, structureIsPublicAccess, thumbnailBlobName, "thumbnail");
    }

    /// <summary>
    /// For example, base "/files/", public, and blob "General/a.png" give "/files/General/a.png",
    /// and TrimEnd prevents a double slash. A non-public structure, or a null or empty base URL,
    /// falls back to "/api/file-manager/file-items/{id}/download" or ".../thumbnail".
    /// </summary>
    private static string GetUrl(Guid id, string? structureBaseUrl, bool structureIsPublicAccess, string? blobName, string action)
    {
        return structureIsPublicAccess && !string.IsNullOrEmpty(structureBaseUrl)
            ? $"{structureBaseUrl.TrimEnd('/')}/{blobName}"
            : $"/api/file-manager/file-items/{id}/{action}";
    }
}
