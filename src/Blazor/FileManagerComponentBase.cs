/*
 * Base for the library's components, giving each of them the injected localizer L for strings
 * keyed by FileManagerResource.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ValdeRa.ZalnoLor.FileManager.Localization;

namespace ValdeRa.ZalnoLor.FileManager.Blazor;

public abstract class FileManagerComponentBase : ComponentBase
{
    [Inject]
    protected IStringLocalizer<FileManagerResource> L { get; set; } = null!;
}
