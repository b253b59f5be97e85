// Replacement of the app's web server (its fixed hosts): the settings scripts, the move info
// script and the files under wwwroot (images, voices, move and background bundles). Settings are
// stored in settings.txt of the folder given by --data (a temporary folder by default).
//   dotnet run --project stubs/server -- --urls http://127.0.0.1:PORT [--data DIR]
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;

WebApplication lApp = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory }).Build();
string lDataFolder = lApp.Configuration["data"] ?? Path.Combine(Path.GetTempPath(), "drillviewer-server");
Directory.CreateDirectory(lDataFolder);
string lSettingsFile = Path.Combine(lDataFolder, "settings.txt");
string lMovesFolder = Path.Combine(lApp.Environment.ContentRootPath, "Data");

// Nothing stored yet gives an empty record: the app then takes its own defaults.
lApp.MapGet("/rxdbt2/userdb_getsettings.php", () => File.Exists(lSettingsFile) ? File.ReadAllText(lSettingsFile) : string.Empty);

lApp.MapGet("/rxdbt2/userdb_setsettings.php", (int SF, int SV, int GQ) =>
{
	File.WriteAllText(lSettingsFile, "vol=" + SV + ";sound=" + SF + ";quality=" + GQ + ";");
	return "ok";
});

// The move's record in the language asked for, else the default one.
lApp.MapGet("/rxdbt2/rxmovesdb_viewerinfo.php", (int MID, string L) =>
{
	foreach (string lName in new string[] { "move_" + MID + "." + L + ".xml", "move_" + MID + ".xml" })
	{
		string lPath = Path.Combine(lMovesFolder, lName);
		if (File.Exists(lPath)) { return Results.Text(File.ReadAllText(lPath), "text/xml"); }
	}
	return Results.NotFound("no move " + MID);
});

FileExtensionContentTypeProvider lTypes = new FileExtensionContentTypeProvider();
lTypes.Mappings[".unity3d"] = "application/octet-stream";
lApp.UseStaticFiles(new StaticFileOptions { ContentTypeProvider = lTypes });
lApp.Run();
