/*
 * Marker type that names the localization resource the components' IStringLocalizer reads from.
 */
namespace ValdeRa.ZalnoLor.FileManager.Localization;

public class FileManagerResource
{
}
