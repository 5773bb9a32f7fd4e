/*
 * Query for one page of a structure's files, filtered by keyword and file type and ordered by an
 * optional sorting expression.
 */
namespace ValdeRa.ZalnoLor.FileManager.FileItems;

public class GetFileListInput
{
    public string? Keyword { get; set; }
    public FileTypes.FileType? FileType { get; set; }
    public string StructureKey { get; set; } = string.Empty;
    public bool IsTemp { get; set; }
    public int SkipCount { get; set; }
    public int MaxResultCount { get; set; }
    public string? Sorting { get; set; }
}
