// Stand-in for the media service and Backblaze B2 storage that the uploader talks to. The security
// token, storage key, buckets and accounts come from appsettings.json or the command line; tokens,
// stored files and ownership records live in memory.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json.Nodes;

namespace MediaServer
{
    public class AccountSetting
    {
        public string email { get; set; } = "";
        public string password { get; set; } = "";
        public int indicatorFlag { get; set; }
        public string subscriptionExpiry { get; set; } = "";
        public string whenCreated { get; set; } = "";
    }

    public record OwnershipRecord(string email, string mediaKind, string fileHashCode, long fileSize, string fileGuidName, JsonObject metadata);

    /// <summary>
    /// What the stand-in holds while it runs.
    /// </summary>
    public class MediaStore
    {
        public ConcurrentDictionary<string, string> accessTokens = new();      // media service token -> email
        public ConcurrentDictionary<string, bool> storageTokens = new();       // storage account tokens
        public ConcurrentDictionary<string, string> uploadTokens = new();      // upload token -> bucket id
        public ConcurrentDictionary<string, byte[]> files = new();             // "bucket name/file name" -> bytes
        public ConcurrentQueue<OwnershipRecord> records = new();
    }

    public static class MediaServerApp
    {
        const int codeSucceed = 1;
        const int codeRecordExists = 3;
        const int codeRecordNotPresent = 4;
        const int codeInvalidPermissions = 6;
        const int codeUserValidationError = 21;

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Services.AddSingleton<MediaStore>();
            WebApplication app = builder.Build();

            MediaStore store = app.Services.GetRequiredService<MediaStore>();
            string securityToken = app.Configuration["SecurityToken"] ?? "";
            string keyId = app.Configuration["Storage:KeyId"] ?? "";
            string key = app.Configuration["Storage:Key"] ?? "";
            List<AccountSetting> accounts = app.Configuration.GetSection("Accounts").Get<List<AccountSetting>>() ?? new();
            // media kind -> bucket name, and bucket id -> bucket name
            Dictionary<string, string> bucketOfKind = app.Configuration.GetSection("Storage:Buckets").GetChildren().ToDictionary(x => x.Key, x => x.Value ?? "");
            // Bucket ids here are fresh random GUID strings on every Build, so they change from
            // run to run, unlike B2, where a bucket keeps one id for its life.
            Dictionary<string, string> buckets = bucketOfKind.Values.ToDictionary(x => Guid.NewGuid().ToString("N"), x => x);

            object status(int statusCode) => new { status = new { statusCode } };
            string ownAddress(HttpRequest request) => request.Scheme + "://" + request.Host;

            // ---------------------------------------------------------------- media service
            app.MapPost("/api/fendetiaAccountLogin", (JsonObject body) =>
            {
                AccountSetting? account = accounts.Find(x => (string?)body["securityEmail"] == x.email && (string?)body["securityPassword"] == x.password);
                if ((string?)body["securityToken"] != securityToken || account == null)
                {
                    return Results.Json(status(codeUserValidationError));
                }
                string accessToken = Guid.NewGuid().ToString();
                store.accessTokens[accessToken] = account.email;
                return Results.Json(new
                {
                    status = new { statusCode = codeSucceed },
                    security = new { accessToken },
                    account.email,
                    account.indicatorFlag,
                    account.subscriptionExpiry,
                    account.whenCreated,
                    totalDataStored = store.records.Where(x => x.email == account.email).Sum(x => x.fileSize) / 1_000_000f
                });
            });

            foreach (string mediaKind in bucketOfKind.Keys)
            {
                app.MapPost("/api/fendetiaUser" + mediaKind + "Hashcode", (JsonObject body) =>
                {
                    if (!store.accessTokens.TryGetValue((string?)body["currentSecurity"]?["accessToken"] ?? "", out string? email))
                    {
                        return Results.Json(status(codeInvalidPermissions));
                    }
                    bool known = store.records.Any(x => x.email == email && x.mediaKind == mediaKind && x.fileHashCode == (string?)body["fileHashCode"]);
                    return Results.Json(status(known ? codeRecordExists : codeSucceed));
                });
            }

            foreach (string mediaKind in new[] { "Audio", "Choreography" })
            {
                app.MapPost("/api/fendetiaUser" + mediaKind + "Create", (JsonObject body) =>
                {
                    if (!store.accessTokens.TryGetValue((string?)body["currentSecurity"]?["accessToken"] ?? "", out string? email))
                    {
                        return Results.Json(status(codeInvalidPermissions));
                    }
                    string fileGuidName = (string?)body["fileGuidName"] ?? "";
                    if (!store.files.ContainsKey(bucketOfKind[mediaKind] + "/" + fileGuidName))
                    {
                        return Results.Json(status(codeRecordNotPresent));
                    }
                    body.Remove("currentSecurity");
                    store.records.Enqueue(new OwnershipRecord(email, mediaKind, (string?)body["fileHashCode"] ?? "", (long?)body["fileSize"] ?? 0, fileGuidName, body));
                    // the client counts "record exists" as the ownership being written
                    return Results.Json(status(codeRecordExists));
                });
            }

            // ---------------------------------------------------------------- storage
            app.MapGet("/b2api/v3/b2_authorize_account", (HttpRequest request) =>
            {
                // A wrong key gets a bare 401 with no body here, whereas B2 answers 401 with a
                // JSON body holding status, code and message.
                if (request.Headers.Authorization != "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(keyId + ":" + key)))
                {
                    return Results.Unauthorized();
                }
                string authorizationToken = Guid.NewGuid().ToString("N");
                store.storageTokens[authorizationToken] = true;
                return Results.Json(new { accountId = keyId, authorizationToken, apiInfo = new { storageApi = new { apiUrl = ownAddress(request) } } });
            });

            app.MapPost("/b2api/v3/b2_list_buckets", (HttpRequest request, JsonObject body) =>
            {
                if (!store.storageTokens.ContainsKey(request.Headers.Authorization.ToString()) || (string?)body["accountId"] != keyId)
                {
                    return Results.Unauthorized();
                }
                return Results.Json(new { buckets = buckets.Select(x => new { accountId = keyId, bucketId = x.Key, bucketName = x.Value, bucketType = "allPrivate" }) });
            });

            app.MapPost("/b2api/v3/b2_get_upload_url", (HttpRequest request, JsonObject body) =>
            {
                string bucketId = (string?)body["bucketId"] ?? "";
                if (!store.storageTokens.ContainsKey(request.Headers.Authorization.ToString()))
                {
                    return Results.Unauthorized();
                }
                if (!buckets.ContainsKey(bucketId))
                {
                    return Results.BadRequest();
                }
                string authorizationToken = Guid.NewGuid().ToString("N");
                store.uploadTokens[authorizationToken] = bucketId;
                return Results.Json(new { bucketId, uploadUrl = ownAddress(request) + "/b2api/v3/b2_upload_file/" + bucketId, authorizationToken });
            });

            app.MapPost("/b2api/v3/b2_upload_file/{bucketId}", async (HttpRequest request, string bucketId) =>
            {
                if (!store.uploadTokens.TryGetValue(request.Headers.Authorization.ToString(), out string? tokenBucketId) || tokenBucketId != bucketId)
                {
                    return Results.Unauthorized();
                }
                // The X-Bz-Content-Sha1 and Content-Type headers, which B2 requires on upload, are
                // ignored here, so no checksum is compared against the received bytes.
                string fileName = Uri.UnescapeDataString(request.Headers["X-Bz-File-Name"].ToString());
                using MemoryStream content = new MemoryStream();
                await request.Body.CopyToAsync(content);
                store.files[buckets[bucketId] + "/" + fileName] = content.ToArray();
                // B2's reply includes fileId and contentSha1, and this one has neither.
                return Results.Json(new { action = "upload", bucketId, contentLength = content.Length, fileName });
            });

            return app;
        }
    }
}
