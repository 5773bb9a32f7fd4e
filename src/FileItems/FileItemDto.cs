/*
 * Describes one stored file for components: its identity, name, size, type and blob name, plus the
 * structure settings the URL provider uses to build links.
 */
namespace ValdeRa.ZalnoLor.FileManager.FileItems;

public class FileItemDto
{
    public Guid Id { get; set; }
    public string OriginalName { get; set; } = string.Empty;
    public string? Alt { get; set; }
    public long Size { get; set; }
    public FileTypes.FileType FileType { get; set; }
    public string BlobName { get; set; } = string.Empty;
    public string? ThumbnailBlobName { get; set; }
    public Guid? TenantId { get; set; }
    public string? StructureBaseUrl { get; set; }
    public bool StructureIsPublicAccess { get; set; }
    public string? StructureStorageProvider { get; set; }
    /// <summary>
    /// The disk-backed service fills this from the file's last write time.
    /// </summary>
    public DateTime CreationTime { get; set; }
}
