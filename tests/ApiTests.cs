/*
 * Tests the game's API client against a real game server started from GameServer.Build on this
 * machine. Each test launches the game and fires a request. It then runs engine frames until a
 * callback value or a log line shows that the answer came back, and checks that answer.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Elrorio;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

public class ApiTests : IClassFixture<ApiTests.Server>
{
    private const string ServerAddress = "https://localhost:3000/";

    /// <summary>
    /// xUnit makes one instance before the first test of the class and disposes it after the last,
    /// so all the tests share one running server and whatever players it has stored.
    /// </summary>
    public class Server : IDisposable
    {
        private readonly WebApplication app = GameServer.Build();

        public Server()
        {
            app.StartAsync().Wait();
        }

        public void Dispose()
        {
            app.StopAsync().Wait();
        }
    }

    // Runs frames until the request's answer has come back.
    private static void Until(Func<bool> done)
    {
        // Gives up after 10 seconds even if done is still false, leaving the assert that follows
        // to fail; each pass runs one frame so the coroutine that waits on the request can resume
        // and raise its event.
        for (Stopwatch watch = Stopwatch.StartNew(); !done() && watch.ElapsedMilliseconds < 10000; Thread.Sleep(5))
        {
            Engine.Frame();
        }
    }

    private static string SignIn(string token)
    {
        string answer = null;
        API.CallbackEventHandler handler = result => answer = result;
        API.Instance.Authenticated += handler;
        API.Instance.AuthenticateTest(token, ServerAddress);
        Until(() => answer != null);
        // Unsubscribing stops a later SignIn's answer from being written into this call's
        // variable.
        API.Instance.Authenticated -= handler;
        return answer;
    }

    [Fact]
    public void SigningInGivesThePlayerOfTheTokenAndGetPlayerFindsIt()
    {
        using (Launch game = new Launch())
        {
            string player = SignIn("token-one");
            Assert.Matches("^{\"id\":[0-9]+}$", player);
            Assert.Equal(player, SignIn("token-one"));
            Assert.NotEqual(player, SignIn("token-two"));

            string found = null;
            API.Instance.GotPlayer += result => found = result;
            // Takes the id out of the sign-in answer: for {"id":7}, trimming the braces leaves
            // "id":7, and the part after the colon parses to 7.
            API.Instance.GetPlayer(int.Parse(player.Trim('{', '}').Split(':')[1]));
            Until(() => found != null);
            Assert.Equal(player, found);
        }
    }

    [Fact]
    public void AnUnknownPlayerRaisesNothingAndNoTokenGivesTheError()
    {
        using (Launch game = new Launch())
        {
            bool raised = false;
            API.Instance.GotPlayer += result => raised = true;
            API.Instance.GetPlayer(987654);
            // GotPlayer must stay unraised here, so the log line is what shows that the 404 answer
            // has arrived.
            Until(() => game.Log.Contains("WWW Error: 404"));
            Assert.False(raised);
            Assert.Equal("401 Unauthorized", SignIn(null));
        }
    }

    [Fact]
    public void EchoPostGetsItsFieldBack()
    {
        using (Launch game = new Launch())
        {
            API.Instance.EchoPost();
            Until(() => game.Log.Contains("Echo"));
            Assert.Contains("Echo OK: {\"testField\":\"testValue\"}", game.Log);
        }
    }
}
