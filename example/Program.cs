/*
 * Hosts an interactive-server Blazor app whose file service keeps uploads in a files folder under
 * the content root, and the app serves that same folder back as static files.
 */
using Example;
using Microsoft.Extensions.FileProviders;
using ValdeRa.ZalnoLor.FileManager.Blazor.Public.Services;
using ValdeRa.ZalnoLor.FileManager.FileItems;

var builder = WebApplication.CreateBuilder(args);
// Serves the framework's and the libraries' assets outside Development too.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddLocalization();

// CreateDirectory returns the folder if it already exists, so startup works both on a first run
// and on later ones.
var root = Directory.CreateDirectory(Path.Combine(builder.Environment.ContentRootPath, "files")).FullName;
builder.Services.AddSingleton<IFileItemAppService>(new FileItemAppService(root, "/files"));
builder.Services.AddSingleton<IFileItemUrlProvider, FileItemUrlProvider>();

var app = builder.Build();
// The request path must match the /files base URL given to FileItemAppService, because public
// links are built from that URL.
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(root), RequestPath = "/files" });
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
