// Stand-in for the game's server, which is not to be had here: a small web program on
// https://localhost:3000, with a certificate that it makes when it starts. It signs players in by
// their access token, answers a player by id, and echoes the fields posted to it.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

public static class GameServer
{
    public class Player
    {
        public int id { get; set; }
    }

    public static void Main()
    {
        Build().Run();
    }

    public static WebApplication Build()
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls("https://localhost:3000");
        X509Certificate2 certificate = Certificate();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = certificate));
        WebApplication app = builder.Build();

        ConcurrentDictionary<string, Player> byToken = new ConcurrentDictionary<string, Player>();
        ConcurrentDictionary<int, Player> byId = new ConcurrentDictionary<int, Player>();
        int lastId = 0;

        // The first sign-in with a token makes a new player; later ones find the same player.
        app.MapPost("/auth/facebook/token", async (HttpRequest request) =>
        {
            JsonElement body = await JsonSerializer.DeserializeAsync<JsonElement>(request.Body);
            JsonElement token;
            if (body.ValueKind != JsonValueKind.Object || !body.TryGetProperty("access_token", out token) || string.IsNullOrEmpty(token.ToString()))
            {
                return Results.Unauthorized();
            }
            Player player = byToken.GetOrAdd(token.ToString(), _ => new Player { id = Interlocked.Increment(ref lastId) });
            byId[player.id] = player;
            return Results.Json(player);
        });
        app.MapGet("/players/{id:int}", (int id) =>
        {
            Player player;
            return byId.TryGetValue(id, out player) ? Results.Json(player) : Results.NotFound();
        });
        app.MapPost("/echo/", async (HttpRequest request) =>
            Results.Json((await request.ReadFormAsync()).ToDictionary(field => field.Key, field => field.Value.ToString())));
        return app;
    }

    private static X509Certificate2 Certificate()
    {
        using (RSA key = RSA.Create(2048))
        {
            CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
        }
    }
}
