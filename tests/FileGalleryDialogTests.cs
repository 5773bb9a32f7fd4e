/*
 * bUnit tests for the file gallery dialog, run against the real disk-backed file service on a
 * fresh temporary folder and the real URL provider. Each test writes files with chosen sizes and
 * write times, then renders the dialog already open. The tests check names, sizes, paging,
 * selection and upload through CSS classes and button texts. The IsOpenChanged and OnFileSelected
 * callbacks are recorded in lists so tests can assert what the dialog handed back.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using ValdeRa.ZalnoLor.FileManager.Blazor.Public.Services;
using ValdeRa.ZalnoLor.FileManager.FileItems;
using ValdeRa.ZalnoLor.FileManager.RichTextEditor.Components;
using Xunit;

namespace ValdeRa.ZalnoLor.FileManager.RichTextEditor.Tests;

public class FileGalleryDialogTests : BunitContext
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder, which Dispose
    /// deletes.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory().FullName;
    private readonly List<FileItemDto?> _picked = [];
    private readonly List<bool> _openChanges = [];

    public FileGalleryDialogTests()
    {
        // Registered as a host registers them.
        Services.AddLocalization();
        Services.AddSingleton<IFileItemAppService>(new FileItemAppService(_root, "/files"));
        Services.AddSingleton<IFileItemUrlProvider, FileItemUrlProvider>();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The recursive delete also removes the structure subfolders the tests created.
        Directory.Delete(_root, recursive: true);
    }

    private void AddFile(string name, int minutesAgo, int size = 10, string structureKey = "General")
    {
        var path = Path.Combine(Directory.CreateDirectory(Path.Combine(_root, structureKey)).FullName, name);
        File.WriteAllBytes(path, new byte[size]);
        // The write time becomes the item's CreationTime, so minutesAgo decides the order in which
        // the dialog lists files.
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(-minutesAgo));
    }

    // doc01.txt is the newest, doc13.txt the oldest.
    private void AddThirteenDocuments()
    {
        for (var i = 1; i <= 13; i++)
        {
            // Names are zero-padded, such as doc01.txt, and thirteen files make one more than a
            // full page of twelve.
            AddFile($"doc{i:00}.txt", minutesAgo: i);
        }
    }

    /// <summary>
    /// A null StructureKey still lists the General folder, as the first test shows.
    /// </summary>
    private IRenderedComponent<FileGalleryDialog> Open(bool imagesOnly = false, string? structureKey = null)
    {
        return Render<FileGalleryDialog>(p => p
            .Add(d => d.IsOpen, true)
            .Add(d => d.ImagesOnly, imagesOnly)
            .Add(d => d.StructureKey, structureKey)
            .Add(d => d.IsOpenChanged, open => _openChanges.Add(open))
            .Add(d => d.OnFileSelected, item => _picked.Add(item)));
    }

    private static List<string> Names(IRenderedComponent<FileGalleryDialog> cut)
    {
        return cut.FindAll(".gallery-item-name").Select(e => e.TextContent).ToList();
    }

    private static IElement Button(IRenderedComponent<FileGalleryDialog> cut, string text)
    {
        // Single throws when no button or several buttons carry the text, so each lookup is
        // unambiguous.
        return cut.FindAll("button").Single(b => b.TextContent.Trim() == text);
    }

    [Fact]
    public void Open_lists_the_structure_newest_first_with_thumbnails_icons_and_sizes()
    {
        AddFile("a-long-photo-name.png", minutesAgo: 2);
        AddFile("report.pdf", minutesAgo: 1, size: 1536);
        AddFile("elsewhere.png", minutesAgo: 0, structureKey: "Other");

        var cut = Open();

        // Newest first: report.pdf is one minute old and the photo two. The long name is cut short
        // with an ellipsis, and the file under Other is not listed.
        Assert.Equal(["report.pdf", "a-long-photo..."], Names(cut));
        // 1536 bytes shows as 1.5 KB, and the default 10 bytes as 10 B.
        Assert.Equal(["1.5 KB", "10 B"], cut.FindAll(".gallery-item-size").Select(e => e.TextContent));
        Assert.Equal("📄", cut.Find(".file-icon").TextContent.Trim());
        // The image's thumbnail is a direct link built from /files plus its blob name.
        Assert.Equal("/files/General/a-long-photo-name.png", cut.Find("img.gallery-thumbnail").GetAttribute("src"));
        // A structure with no folder shows the empty message.
        Assert.Contains("No files found", Open(structureKey: "Empty").Markup);
    }

    [Fact]
    public void Images_only_lists_only_images()
    {
        AddFile("photo.jpg", minutesAgo: 1);
        AddFile("notes.txt", minutesAgo: 0);

        Assert.Equal(["photo.jpg"], Names(Open(imagesOnly: true)));
    }

    [Fact]
    public void Search_lists_matching_names_from_page_one_and_an_empty_keyword_lists_all()
    {
        AddThirteenDocuments();
        AddFile("Cat.png", minutesAgo: 20);
        var cut = Open();
        // Moving to page two first checks that a search returns to page one.
        Button(cut, "Next").Click();

        // Matching ignores case, so cAT finds Cat.png, and a single result shows no pagination.
        cut.Find("input.sb-text-field").Input("cAT");
        Button(cut, "Search").Click();
        Assert.Equal(["Cat.png"], Names(cut));
        Assert.Empty(cut.FindAll(".gallery-pagination"));

        cut.Find("input.sb-text-field").Input("");
        Button(cut, "Search").Click();
        // An empty keyword lists all fourteen files again, twelve of them on the first page.
        Assert.Equal(12, Names(cut).Count);
    }

    [Fact]
    public void Pages_move_by_twelve_files()
    {
        AddThirteenDocuments();
        var cut = Open();

        Assert.Equal(12, Names(cut).Count);
        // Thirteen files at twelve per page give two pages.
        Assert.Contains("Page 1 of 2", cut.Find(".gallery-pagination").TextContent);
        Assert.True(Button(cut, "Previous").HasAttribute("disabled"));

        Button(cut, "Next").Click();
        // The oldest file is the only one left for page two.
        Assert.Equal(["doc13.txt"], Names(cut));
        Assert.Contains("Page 2 of 2", cut.Find(".gallery-pagination").TextContent);
        Assert.True(Button(cut, "Next").HasAttribute("disabled"));

        Button(cut, "Previous").Click();
        Assert.Equal("doc01.txt", Names(cut)[0]);
    }

    [Fact]
    public void Pick_selects_a_file_and_hands_it_back()
    {
        AddFile("a.png", minutesAgo: 1);
        AddFile("b.pdf", minutesAgo: 0);
        var cut = Open();
        // Nothing is selected yet, so the select button starts disabled.
        Assert.True(Button(cut, "Select file").HasAttribute("disabled"));

        // Index 1 is a.png, the older of the two files.
        cut.FindAll(".gallery-item")[1].Click();
        Assert.Contains("selected", cut.FindAll(".gallery-item")[1].ClassList);
        Button(cut, "Select file").Click();

        // Selecting closes the dialog once and hands back the clicked item.
        Assert.Equal([false], _openChanges);
        Assert.Equal("a.png", Assert.Single(_picked)!.OriginalName);
    }

    [Fact]
    public void Cancel_closes_and_hands_back_null()
    {
        AddFile("a.png", minutesAgo: 0);
        var cut = Open();
        cut.FindAll(".gallery-item")[0].Click();

        Button(cut, "Cancel").Click();

        Assert.Equal([false], _openChanges);
        // Cancel hands back null even after an item was clicked.
        Assert.Null(Assert.Single(_picked));
    }

    [Fact]
    public void Upload_stores_an_image_and_selects_it_but_refuses_other_files()
    {
        AddFile("old.png", minutesAgo: 5);
        var cut = Open(imagesOnly: true);

        // In images-only mode a text/plain upload is refused, so the folder still holds just
        // old.png.
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("text", "notes.txt", contentType: "text/plain"));
        Assert.Equal(["old.png"], Directory.GetFiles(Path.Combine(_root, "General")).Select(Path.GetFileName));

        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "new.png", contentType: "image/png"));
        // The upload completes asynchronously, so WaitForAssertion retries until the new file is
        // listed first.
        cut.WaitForAssertion(() => Assert.Equal(["new.png", "old.png"], Names(cut)));
        // The fresh upload is selected in the list but not handed back, so _picked stays empty.
        Assert.Contains("selected", cut.FindAll(".gallery-item")[0].ClassList);
        Assert.Equal(3, new FileInfo(Path.Combine(_root, "General", "new.png")).Length);
        // The upload area shows one placeholder and no preview after the upload.
        Assert.Single(cut.FindAll("label.upload-placeholder"));
        Assert.Empty(cut.FindAll(".preview-container"));
        Assert.Empty(_picked);
    }

    [Fact]
    public void Url_provider_serves_public_structures_from_their_base_url_and_others_through_the_api()
    {
        var urls = new FileItemUrlProvider();
        var id = Guid.NewGuid();

        // A trailing slash on the base URL is dropped, so no double slash appears.
        Assert.Equal("/files/General/a.png", urls.GetDownloadUrl(id, "/files/", true, "General/a.png", null, null));
        Assert.Equal("/files/thumbs/a.png", urls.GetThumbnailUrl(id, "/files", true, "thumbs/a.png", null, null));
        Assert.Equal($"/api/file-manager/file-items/{id}/download", urls.GetDownloadUrl(id, "/files", false, "General/a.png", null, null));
        // A null base URL falls back to the API route even when the structure is public.
        Assert.Equal($"/api/file-manager/file-items/{id}/thumbnail", urls.GetThumbnailUrl(id, null, true, "thumbs/a.png", null, null));
    }
}
