using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SceneTests
{
    /// <summary>
    /// Floating at the first hoop's height passes it; floating 3 below the next one misses it and
    /// ends the run.
    /// </summary>
    private static void NewBest(Launch game)
    {
        game.Play();
        game.Float(game.NextHoop().position.y);
        game.Scene.Wait(2.3f);
        game.Float(game.NextHoop().position.y - 3);
        game.Scene.Wait(2.5f);
    }

    [Fact]
    public void TweetOpensTheAppThenTheWebIntentUnlessTheAppWasPaused()
    {
        using (Launch game = new Launch())
        {
            NewBest(game);
            // The app URL opens at once; the web intent follows between 1.9 and 2.1 s later, and
            // only once.
            game.Scene.Tap("tweet");
            Assert.Equal(1, game.Count("Open URL: twitter://post?message=Jumped%20through%201%20hoops%20in%20%23CircusPig%2C%20beat%20that%21%20https%3A%2F%2Felrorio.example%2Fgetcircuspig%2F"));
            game.Scene.Wait(1.9f);
            Assert.DoesNotContain("Open URL: http://twitter.com/intent/tweet", game.Log);
            game.Scene.Wait(0.2f);
            Assert.Equal(1, game.Count("Open URL: http://twitter.com/intent/tweet?text=Jumped+through+1+hoops+in+%23CircusPig%2C+beat+that!+https%3A%2F%2Felrorio.example%2Fgetcircuspig%2F&lang=en"));

            // Pausing and resuming inside that wait stops the web fallback, so there are two app
            // opens in all but still one web intent.
            game.Scene.Tap("tweet");
            Engine.Broadcast("OnApplicationPause", true);
            Engine.Broadcast("OnApplicationPause", false);
            game.Scene.Wait(2.5f);
            Assert.Equal(2, game.Log.Split('\n').Count(l => l.StartsWith("Open URL: twitter://")));
            Assert.Single(game.Log.Split('\n'), l => l.StartsWith("Open URL: http://twitter.com/intent/tweet"));
        }
    }

    [Fact]
    public void TheLeaderboardShowsOnceSignedInAndNoScoreIsPostedBefore()
    {
        using (Launch game = new Launch(firstFrame: false))
        {
            // Before the first frame no sign-in has happened, so the tap logs nothing; after one
            // frame the leaderboard shows, and the score of 5 posted earlier never reaches the
            // stored scores.
            Elrorio.SocialManager.Instance.PostScore(5);
            game.Scene.Tap("leaderboard1");
            Assert.DoesNotContain("Leaderboard", game.Log);
            Engine.Frame();
            game.Scene.Tap("leaderboard1");
            Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER: ", game.Log);
            Assert.DoesNotContain(5L, PlayGamesPlatform.Instance.Leaderboards.Values.SelectMany(scores => scores));
        }
    }

    [Fact]
    public void GroundAndBackdropScrollAtTheirSpeedsAndWrapKeepingTheirSpacing()
    {
        using (Launch game = new Launch())
        {
            float[] floor = game.Scene.FloorTiles.Select(t => t.position.x).ToArray(), back = game.Scene.BackTiles.Select(t => t.position.x).ToArray();
            // Before play is tapped, the floor tiles stay still.
            game.Scene.Wait(1);
            Assert.Equal(floor, game.Scene.FloorTiles.Select(t => t.position.x));
            game.Scene.Tap("play");
            game.Scene.Wait(1);
            floor = game.Scene.FloorTiles.Select(t => t.position.x).ToArray();
            back = game.Scene.BackTiles.Select(t => t.position.x).ToArray();
            game.Scene.Wait(1);
            // Over one second the floor moves 4 units and the backdrop 2.
            Assert.Equal(floor[1] - 4, game.Scene.FloorTiles[1].position.x, 2);
            Assert.Equal(back[1] - 2, game.Scene.BackTiles[1].position.x, 2);
            game.Scene.Wait(5);
            // After 5 more seconds the tiles have wrapped round; sorted by x, each set is still
            // 10.24 apart, with the rightmost tile beyond 10.24.
            foreach (Transform[] tiles in new[] { game.Scene.FloorTiles, game.Scene.BackTiles })
            {
                float[] x = tiles.Select(t => t.position.x).OrderBy(v => v).ToArray();
                Assert.All(Enumerable.Range(1, 3), i => Assert.Equal(10.24f, x[i] - x[i - 1], 2));
                Assert.True(x[3] > 10.24f);
            }
        }
    }

    [Fact]
    public void PausingEndsTheAnalyticsSessionAndTheBestSurvivesARestart()
    {
        string prefs;
        using (Launch game = new Launch())
        {
            GameManager.Instance.Paused = true;
            // Setting Paused to true a second time logs nothing more, so only a change is logged.
            GameManager.Instance.Paused = true;
            Assert.Equal(1, game.Count("*** GameManager GamePaused"));
            GameManager.Instance.Paused = false;
            Engine.Broadcast("OnApplicationPause", true);
            Engine.Broadcast("OnApplicationPause", false);
            // The first two recorded calls are skipped; after them, the in-game pause and the
            // application pause each end and restart the session.
            Assert.Equal(new[] { "endSession", "startSession FLURRY_API_KEY_PLACEHOLDER", "endSession", "startSession FLURRY_API_KEY_PLACEHOLDER" },
                FlurryAgent.Instance.Sent.Skip(2));
            NewBest(game);
            // The second Launch reuses this prefs file, so it reads the best score saved here.
            prefs = PlayerPrefs.path;
        }
        using (Launch game = new Launch(prefs: prefs))
        {
            game.Play();
            // Floating 3 above the hoop misses it, so the run ends with the YouMissed screen, and
            // the best of 1 from the first launch is shown.
            game.Float(game.NextHoop().position.y + 3);
            game.Scene.Wait(2.5f);
            Assert.Contains("Best: 1", game.Scene.Status());
            Assert.True(game.OnScreen("YouMissed"));
        }
    }

    [Fact]
    public void TheLogoHidesAfterTwoSecondsAndParticlesSpawnEveryInterval()
    {
        using (Launch game = new Launch())
        {
            Assert.Single(game.Scene.Particles.transform.Cast<Transform>());
            // The logo is still shown at 1.9 s and gone at 2.05 s, by which time the one starting
            // particle has become three.
            game.Scene.Wait(1.9f);
            Assert.True(game.Scene.Logo.activeSelf);
            game.Scene.Wait(0.15f);
            Assert.False(game.Scene.Logo.activeSelf);
            Assert.Equal(3, game.Scene.Particles.transform.Cast<Transform>().Count());
        }
    }

    [Fact]
    public void ThePigIsGroundedOnTheGroundAndNotInTheAir()
    {
        using (Launch game = new Launch())
        {
            game.Scene.Tap("play");
            game.Scene.Wait(1);
            Pig pig = game.Scene.Pig.GetComponent<Pig>();
            Assert.True(pig.grounded);
            // Lifting the pig to 10 takes it off the ground within 0.05 s.
            game.Float(10);
            game.Scene.Wait(0.05f);
            Assert.False(pig.grounded);
        }
    }

    [Fact]
    public void ATweenReachesItsEndInTheStepsItsSpeedTakes()
    {
        using (Launch game = new Launch())
        {
            Transform target = game.Scene.Logo.transform;
            GzTween tween = new GzTween(target, target.position, target.position + new Vector3(1, 0, 0), 0, 2);
            Vector3 end = tween.endPosition;
            // Four steps of 0.1 leave the 1-unit move unfinished; the fifth completes it.
            for (int step = 0; step < 4; step++)
            {
                tween.Step(0.1f);
                Assert.False(tween.IsComplete());
            }
            tween.Step(0.1f);
            Assert.True(tween.IsComplete());
            // A further step after completion leaves the target exactly at the end position.
            tween.Step(0.1f);
            Assert.True(target.position == end);
        }
    }
}
