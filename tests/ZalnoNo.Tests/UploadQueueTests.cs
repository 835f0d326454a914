using System.Net.Http.Json;
using System.Security.Cryptography;
using MediaServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Writer;
using Xunit;

// Globals and the two server settings belong to the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalnoNo.Tests;

/// <summary>
/// The upload queue run through refreshData against the stand-in media service and storage
/// (stubs/MediaServer), hosted in this process and signed in to as Account does.
/// </summary>
public class UploadQueueTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own empty folder,
    /// which DisposeAsync deletes along with everything in it.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("zalnono").FullName;
    private WebApplication server = null!;
    private MediaStore store => server.Services.GetRequiredService<MediaStore>();

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync()
    {
        await server.DisposeAsync();
        Directory.Delete(folder, true);
    }

    // hosts the stand-in with these settings, points both server addresses at it and signs in
    private async Task startServerAndSignIn(params string[] settings)
    {
        // Extra settings go in as command-line arguments and override appsettings.json, as
        // --Storage:Key does below. Port 0 lets the system pick a free port, and after StartAsync
        // server.Urls holds the address actually bound.
        server = MediaServerApp.Build(settings.Append("--urls=http://127.0.0.1:0").ToArray());
        await server.StartAsync();
        Environment.SetEnvironmentVariable("ZALNONO_SERVER_URL", server.Urls.First());
        Environment.SetEnvironmentVariable("ZALNONO_STORAGE_URL", server.Urls.First());
        await signIn();
    }

    private async Task signIn()
    {
        accountLoginInput loginRequest = new accountLoginInput { securityToken = "<SECURITY_TOKEN>", securityEmail = server.Configuration["Accounts:0:email"]!, securityPassword = server.Configuration["Accounts:0:password"]! };
        accountLoginOutput resultLogin = (await (await new WebServices().webServiceRequestAsync("fendetiaAccountLogin", loginRequest)).Content.ReadFromJsonAsync<accountLoginOutput>())!;
        Assert.Equal(1, resultLogin.status.statusCode);
        Globals.itemAccessToken = resultLogin.security.accessToken;
        Globals.loggedInEmail = loginRequest.securityEmail;
        Globals.isLoggedIn = true;
    }

    // calls refreshData until no item is in a working stage
    private static async Task runQueue(ContentCache cache)
    {
        // Any status other than these counts as still working. An empty summary list makes All
        // true, so the loop stops after one call, and 50 rounds without settling fail the test.
        string[] endRows = { "Total items", "There is an error", "Successfully added" };
        for (int i = 0; i < 50; i++)
        {
            await cache.refreshData();
            if (cache.listSummaryItems.All(x => endRows.Contains(x.processingStatus)))
            {
                return;
            }
        }
        Assert.Fail("The queue did not settle.");
    }

    // a few MPEG-1 Layer III frames (128 kbit/s, 44.1 kHz: 417 bytes each), tagged
    private string makeMp3(string name, string title)
    {
        string path = Path.Combine(folder, name);
        // With those values a frame is 144 × 128000 / 44100 = 417.96 bytes, cut to 417 with no
        // padding. Eight frames give 3336 bytes before tagging, and every byte after each 4-byte
        // header stays zero.
        byte[] frame = new byte[417];
        new byte[] { 0xFF, 0xFB, 0x90, 0x64 }.CopyTo(frame, 0);
        File.WriteAllBytes(path, Enumerable.Repeat(frame, 8).SelectMany(x => x).ToArray());
        using (TagLib.File tagged = TagLib.File.Create(path))
        {
            tagged.Tag.Title = title;
            tagged.Tag.Performers = new[] { "The Rehearsal Band" };
            tagged.Save();
        }
        return path;
    }

    private string makePdf(string name)
    {
        PdfDocumentBuilder builder = new PdfDocumentBuilder();
        builder.AddPage(PageSize.A4);
        builder.DocumentInformation.Producer = "Step Writer";
        string path = Path.Combine(folder, name);
        File.WriteAllBytes(path, builder.Build());
        return path;
    }

    /// <summary>
    /// The hash is SHA-256 as 64 lower-case hex digits followed by the file length padded to 16
    /// digits, so a 3336-byte file ends in 0000000000003336. Records must hold exactly this form
    /// for the Assert.Single lookups below to find them.
    /// </summary>
    private static string hashOf(string path) => Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(path))) + new FileInfo(path).Length.ToString("D16");

    [Fact]
    public async Task MusicAndChoreographyAreUploadedAndRegistered()
    {
        await startServerAndSignIn();
        string music = makeMp3("warmup.mp3", "Warm Up");
        string choreography = makePdf("steps.pdf");
        string notes = Path.Combine(folder, "notes.txt");
        File.WriteAllText(notes, "not media");
        ContentCache cache = new ContentCache();
        foreach (string file in new[] { music, choreography, notes })
        {
            cache.addNewItemToMediaItemsList(file);
        }

        await runQueue(cache);

        Assert.Equal(new[] { "Total items", "Successfully added" }, cache.listSummaryItems.Select(x => x.processingStatus));
        Assert.All(cache.listSummaryItems, x => Assert.StartsWith("2 (", x.fileCountAndSize));
        Assert.Equal(2, cache.listCurrentItems.Count);
        Assert.All(cache.listCurrentItems, x => Assert.Equal(("Successfully added", "Collapsed"), (x.currentStatus, x.errorMessageVisibility)));
        Assert.Equal(server.Configuration["Accounts:0:email"], cache.statusAccountDetailsData.loggedInEmail);

        OwnershipRecord musicRecord = Assert.Single(store.records, x => x.fileHashCode == hashOf(music));
        Assert.Equal(File.ReadAllBytes(music), store.files["x3ppag2audio/" + musicRecord.fileGuidName]);
        Assert.Equal(("Warm Up", "The Rehearsal Band"), ((string?)musicRecord.metadata["metadataTitle"], (string?)musicRecord.metadata["metadataArtist"]));
        OwnershipRecord choreographyRecord = Assert.Single(store.records, x => x.fileHashCode == hashOf(choreography));
        Assert.Equal(File.ReadAllBytes(choreography), store.files["x3ppag2choreography/" + choreographyRecord.fileGuidName]);
        Assert.Equal("Step Writer", (string?)choreographyRecord.metadata["metadataAuthor"]);

        // queued again, the music's hash is on record, so nothing is stored twice
        ContentCache again = new ContentCache();
        again.addNewItemToMediaItemsList(music);
        await runQueue(again);
        Assert.Equal("Successfully added", Assert.Single(again.listCurrentItems).currentStatus);
        Assert.Equal(2, store.files.Count);
        Assert.Equal(2, store.records.Count);
    }

    [Fact]
    public async Task AFailedItemShowsItsErrorAndIsResetForRetry()
    {
        await startServerAndSignIn("--Storage:Key=another-key");
        string music = makeMp3("warmup.mp3", "Warm Up");
        ContentCache cache = new ContentCache();
        cache.addNewItemToMediaItemsList(music);

        await runQueue(cache);

        ContentCache.mediaItemStatusDisplay failed = Assert.Single(cache.listCurrentItems);
        Assert.Equal(("There is an error", "Visible"), (failed.currentStatus, failed.errorMessageVisibility));
        Assert.Contains("401", failed.errorMessage);
        Assert.True(cache.filesHadErrors());
        Assert.Empty(store.files);

        cache.resetErrorItems();
        Assert.False(cache.filesHadErrors());
        // moved away before the retry, the file is no longer found
        File.Move(music, music + ".moved");
        await cache.refreshData();
        ContentCache.mediaItemStatusDisplay reset = Assert.Single(cache.listCurrentItems);
        Assert.Equal(("There is an error", "The file could not be found"), (reset.currentStatus, reset.errorMessage));
    }

    [Fact]
    public async Task AFileThatCannotBeReadEndsInErrorAndTheRestUpload()
    {
        await startServerAndSignIn();
        string broken = Path.Combine(folder, "broken.mp3");
        // Three hundred zero bytes hold no audio frame header, so reading this file fails while
        // the next item still uploads.
        File.WriteAllBytes(broken, new byte[300]);
        // an upper-case extension is music all the same
        string music = makeMp3("TRACK01.MP3", "Warm Up");
        ContentCache cache = new ContentCache();
        cache.addNewItemToMediaItemsList(broken);
        cache.addNewItemToMediaItemsList(music);

        await runQueue(cache);

        Assert.Equal(("There is an error", "Visible"), (cache.listCurrentItems[0].currentStatus, cache.listCurrentItems[0].errorMessageVisibility));
        Assert.StartsWith("Unable to read", cache.listCurrentItems[0].errorMessage);
        Assert.Equal("Successfully added", cache.listCurrentItems[1].currentStatus);
        Assert.Equal(File.ReadAllBytes(music), Assert.Single(store.files).Value);
    }

    [Fact]
    public async Task AnUnknownAccessTokenFailsTheHashCheckUntilSignedInAgain()
    {
        await startServerAndSignIn();
        Globals.itemAccessToken = "no such token";
        ContentCache cache = new ContentCache();
        cache.addNewItemToMediaItemsList(makeMp3("warmup.mp3", "Warm Up"));

        await runQueue(cache);
        Assert.Contains("code = 6", Assert.Single(cache.listCurrentItems).errorMessage);

        // A fresh sign-in stores a valid token in Globals, and the reset lets the same item run
        // again. Only one record results because the failed run wrote none.
        await signIn();
        cache.resetErrorItems();
        await runQueue(cache);
        Assert.Equal("Successfully added", Assert.Single(cache.listCurrentItems).currentStatus);
        Assert.Single(store.records);
    }

    [Fact]
    public async Task AMediaServiceFailureFailsTheHashCheckUntilRetried()
    {
        await startServerAndSignIn();
        // an address where the media service answers 404
        Environment.SetEnvironmentVariable("ZALNONO_SERVER_URL", server.Urls.First() + "/missing");
        ContentCache cache = new ContentCache();
        cache.addNewItemToMediaItemsList(makeMp3("warmup.mp3", "Warm Up"));

        await runQueue(cache);
        Assert.Contains("404", Assert.Single(cache.listCurrentItems).errorMessage);

        Environment.SetEnvironmentVariable("ZALNONO_SERVER_URL", server.Urls.First());
        cache.resetErrorItems();
        await runQueue(cache);
        Assert.Equal("Successfully added", Assert.Single(cache.listCurrentItems).currentStatus);
    }

    [Fact]
    public async Task OnlyExistingMediaFilesAreQueuedAndTheSameContentOnce()
    {
        await startServerAndSignIn();
        string music = makeMp3("warmup.mp3", "Warm Up");
        string copy = Path.Combine(folder, "warmup copy.mp3");
        File.Copy(music, copy);
        string notes = Path.Combine(folder, "notes.txt");
        File.WriteAllText(notes, "not media");
        string locked = makeMp3("locked.mp3", "Held Open");
        ContentCache cache = new ContentCache();
        // a file another program holds open can't be read, so it is left out
        using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
            // Of these five, only music should be queued: missing.mp3 does not exist, notes.txt is
            // not media, locked.mp3 cannot be read, and the copy has the same bytes as music,
            // which comes first.
            foreach (string file in new[] { Path.Combine(folder, "missing.mp3"), notes, locked, music, copy })
            {
                cache.addNewItemToMediaItemsList(file);
            }
        }

        await cache.refreshData();

        Assert.StartsWith("1 (", cache.listSummaryItems[0].fileCountAndSize);
        Assert.StartsWith(music + " (", Assert.Single(cache.listCurrentItems).fileLocationAndSize);
    }
}
