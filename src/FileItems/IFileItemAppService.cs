/*
 * Contract for listing a structure's files one page at a time and for storing an uploaded stream
 * as a new item.
 */
namespace ValdeRa.ZalnoLor.FileManager.FileItems;

public interface IFileItemAppService
{
    Task<PagedResultDto<FileItemDto>> GetListAsync(GetFileListInput input);

    Task<FileItemDto> UploadAsync(string structureKey, string fileName, Stream content);
}
