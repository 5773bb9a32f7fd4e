/*
 * Classifies a file by its extension into one of five broad kinds; the result fills
 * FileItemDto.FileType and is used to filter listings.
 */
namespace ValdeRa.ZalnoLor.FileManager.FileItems;

public static class FileTypes
{
    public enum FileType
    {
        Image,
        Video,
        Audio,
        Document,
        Other
    }

    public static FileType FromFileName(string fileName)
    {
        // The extension is lower-cased first, so "PHOTO.JPG" counts as an Image. A name with no
        // extension yields an empty string and falls to Other.
        return Path.GetExtension(fileName).ToLowerInvariant() switch
        {
            ".jpg" or ".jpeg" or ".png" or ".gif" or ".webp" or ".bmp" or ".svg" => FileType.Image,
            ".mp4" or ".webm" or ".mov" or ".avi" or ".mkv" => FileType.Video,
            ".mp3" or ".wav" or ".ogg" or ".flac" or ".m4a" => FileType.Audio,
            ".pdf" or ".doc" or ".docx" or ".xls" or ".xlsx" or ".ppt" or ".pptx" or ".odt" or ".txt" or ".csv" => FileType.Document,
            _ => FileType.Other
        };
    }
}
