/*
 * Implements the file service on local disk, with each structure key as a subfolder of the root
 * folder. Listing reads that folder and builds one item per file, and uploading writes the stream
 * into it. No metadata is stored: every field, the Id included, is recomputed from the file's
 * path, name, length and last write time. When a public base URL is given, every item is marked
 * public with that URL, so links point straight at the file.
 */
using System.Linq.Dynamic.Core;
using System.Security.Cryptography;
using System.Text;

namespace ValdeRa.ZalnoLor.FileManager.FileItems;

/// <summary>
/// Keeps each structure as the folder {root}/{structureKey}; every file in it is one permanent item.
/// </summary>
public class FileItemAppService : IFileItemAppService
{
    private readonly string _rootFolder;
    private readonly string? _publicBaseUrl;

    /// <param name="publicBaseUrl">The URL at which the host serves the root folder; null when it is not public.</param>
    public FileItemAppService(string rootFolder, string? publicBaseUrl)
    {
        _rootFolder = rootFolder;
        _publicBaseUrl = publicBaseUrl;
    }

    public Task<PagedResultDto<FileItemDto>> GetListAsync(GetFileListInput input)
    {
        var folder = Path.Combine(_rootFolder, input.StructureKey);
        // A structure with no folder yet lists as empty instead of throwing. Keyword matching
        // ignores case and a blank keyword matches every file; a null FileType also matches every
        // file.
        var items = (Directory.Exists(folder) ? Directory.GetFiles(folder) : [])
            .Select(path => ToItem(input.StructureKey, new FileInfo(path)))
            .Where(item => string.IsNullOrWhiteSpace(input.Keyword)
                           || item.OriginalName.Contains(input.Keyword, StringComparison.OrdinalIgnoreCase))
            .Where(item => input.FileType == null || item.FileType == input.FileType)
            .AsQueryable();
        if (!string.IsNullOrWhiteSpace(input.Sorting))
        {
            // Sorting is a Dynamic LINQ expression over FileItemDto property names, such as
            // "CreationTime desc". Without it, the order is whatever Directory.GetFiles returns.
            items = items.OrderBy(input.Sorting);
        }

        // TotalCount counts every match before paging. With 13 matches, SkipCount 12 and
        // MaxResultCount 12, the page holds one item and TotalCount is 13.
        var all = items.ToList();
        return Task.FromResult(new PagedResultDto<FileItemDto>
        {
            Items = all.Skip(input.SkipCount).Take(input.MaxResultCount).ToList(),
            TotalCount = all.Count
        });
    }

    public async Task<FileItemDto> UploadAsync(string structureKey, string fileName, Stream content)
    {
        var folder = Directory.CreateDirectory(Path.Combine(_rootFolder, structureKey));
        // Path.GetFileName keeps only the last segment of the given name, so the file lands
        // directly in the structure folder; File.Create overwrites any existing file with that
        // name.
        var path = Path.Combine(folder.FullName, Path.GetFileName(fileName));
        // The using block closes the file before ToItem reads it back to build the returned item.
        await using (var file = File.Create(path))
        {
            await content.CopyToAsync(file);
        }

        return ToItem(structureKey, new FileInfo(path));
    }

    private FileItemDto ToItem(string structureKey, FileInfo file)
    {
        // For example, "General/a.png"; the same string is the path under the public base URL and
        // the input to the Id hash.
        var blobName = $"{structureKey}/{file.Name}";
        return new FileItemDto
        {
            // Derived from the blob name, so the same file keeps its Id across loads.
            Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(blobName))),
            OriginalName = file.Name,
            Size = file.Length,
            FileType = FileTypes.FromFileName(file.Name),
            BlobName = blobName,
            CreationTime = file.LastWriteTimeUtc,
            StructureBaseUrl = _publicBaseUrl,
            StructureIsPublicAccess = _publicBaseUrl != null
        };
    }
}
