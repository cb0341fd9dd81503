/*
 * Plays the game through the test host. Each test makes a Launch, drives the scene with taps,
 * waits and holds and with game.Float, then checks the screens shown, positions, texts, the saved
 * high score, the leaderboard, and the sounds and analytics events that were logged.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void LaunchShowsTheStartScreenWithAdsHiddenAndStartsAnalytics()
    {
        using (Launch game = new Launch())
        {
            Assert.True(game.OnScreen("StartScreen"));
            Assert.False(game.Scene.Pig.activeSelf);
            Assert.False(Elrorio.AdManager.Instance.Visible);
            Assert.Equal(new[] { "startSession FLURRY_API_KEY_PLACEHOLDER", "logEvent VER_DROID_1_1" }, FlurryAgent.Instance.Sent);
        }
    }

    [Fact]
    public void PlayDropsThePigInAndScrollsOnceItLands()
    {
        using (Launch game = new Launch())
        {
            // Read before play, so the test can show that the floor stays put while the pig falls
            // and moves left once it has landed.
            float groundX = game.Scene.FloorTiles[0].position.x;
            game.Scene.Tap("play");
            Assert.Equal(4.5f, game.Scene.Pig.transform.position.y);
            Assert.True(game.OnScreen("Tutorial"));
            game.Scene.Wait(0.1f);
            Assert.Equal(groundX, game.Scene.FloorTiles[0].position.x);
            game.Scene.Wait(0.9f);
            // After 1 second the pig, dropped in at 4.5, is expected to rest at -4.05 to two
            // decimals.
            Assert.Equal(-4.05f, game.Scene.Pig.transform.position.y, 2);
            Assert.True(game.Scene.FloorTiles[0].position.x < groundX);
            Assert.True(game.OnScreen("Tutorial"));
            game.Scene.Hold(0.1f);
            Assert.False(game.OnScreen("Tutorial"));

            // Putting the pig 5 above the next hoop is expected to end the run within 3 seconds,
            // so the replay tap then has a game over screen to clear.
            game.Float(game.NextHoop().position.y + 5);
            game.Scene.Wait(3);
            game.Scene.Tap("replay");
            Assert.False(game.OnScreen("GameOverScreen"));
            Assert.False(game.OnScreen("Tutorial"));
            Assert.Equal(4.5f, game.Scene.Pig.transform.position.y);
            game.Scene.Wait(1);
            Assert.Equal(-4.05f, game.Scene.Pig.transform.position.y, 2);
        }
    }

    /// <summary>
    /// Holds for the given time, then samples 120 frames of 1/60 second and returns the highest y
    /// the pig reached; each call carries on from wherever the previous one left the pig.
    /// </summary>
    private static float Apex(Launch game, float hold)
    {
        game.Scene.Hold(hold);
        float apex = game.Scene.Pig.transform.position.y;
        for (int frame = 0; frame < 120; frame++)
        {
            game.Scene.Wait(1 / 60f);
            apex = System.Math.Max(apex, game.Scene.Pig.transform.position.y);
        }
        return apex;
    }

    [Fact]
    public void ALongerHoldJumpsHigherUpToTheMaximumVelocity()
    {
        using (Launch game = new Launch())
        {
            foreach (Transform hoop in game.Scene.Hoops.Concat(game.Scene.BigHoops))
            {
                // With the barriers off, the pig can jump again and again without the run ending.
                hoop.Find("Barrier").gameObject.SetActive(false);
            }
            game.Play();
            float low = Apex(game, 0.1f), higher = Apex(game, 0.3f), top = Apex(game, 0.45f), held = Apex(game, 0.6f);
            Assert.True(higher > low + 0.5f);
            Assert.True(top > higher + 0.5f);
            // A 0.6-second hold reaching the same height as 0.45 seconds, to one decimal, shows
            // that the jump velocity stops growing.
            Assert.Equal(top, held, 1);
            int jumps = game.Count("Sound: jump");
            game.Scene.Hold(2.5f);
            // A 2.5-second hold is expected to log exactly two more jump sounds.
            Assert.Equal(jumps + 2, game.Count("Sound: jump"));
        }
    }

    [Fact]
    public void ASecondInputAndRunManagerLoadedLeaveTheFirstInCharge()
    {
        // Launched without its first frame, so that the copies of the input manager and the run
        // exist before any frame has run.
        using (Launch game = new Launch(firstFrame: false))
        {
            Object.Instantiate(InputManager.Instance);
            Object.Instantiate(game.Scene.Run);
            Engine.Frame();
            game.Play();
            Assert.False(game.OnScreen("Tutorial"));
            game.Float(game.NextHoop().position.y);
            game.Scene.Wait(2.5f);
            // Exactly one hoop is counted, though two runs were loaded when the frame ran.
            Assert.Equal(1, game.Scene.Run.HoopsPassed);
        }
    }

    [Fact]
    public void HoopsComeBigFirstThenInTurnAndMoveUntilPutAway()
    {
        using (Launch game = new Launch())
        {
            game.Scene.Tap("play");
            game.Scene.Wait(1);
            game.Scene.Hold(0.1f);
            game.Float(0, -10);
            Transform[] order = game.Scene.BigHoops.Concat(game.Scene.Hoops).ToArray();
            for (int i = 0; i < order.Length; i++)
            {
                Transform hoop = order[i];
                int frames = 0;
                // Counts frames until this hoop is switched on, stopping at 80.
                for (; !hoop.gameObject.activeSelf && frames < 80; frames++)
                {
                    Engine.Frame();
                }
                // The first hoop may come from 64 frames on; each later one after 70 or 71 frames.
                Assert.InRange(frames, i == 0 ? 64 : 70, 71);
                // The first three hoops in the order may sit from -2.9 up to -0.68 in y; the rest
                // from -3.4.
                Assert.InRange(hoop.position.y, i < 3 ? -2.9f : -3.4f, -0.68f);
                Assert.Equal(6.12f, hoop.position.x, 1);
            }
            Transform last = order[order.Length - 1];
            float x = last.position.x;
            game.Scene.Wait(1);
            // A moving hoop is expected to travel 4 units left in 1 second.
            Assert.Equal(x - 4, last.position.x, 2);
            game.Scene.Wait(2.1f);
            Assert.False(last.gameObject.activeSelf);
        }
    }

    [Fact]
    public void PassingAHoopScoresWithStarsAndSound()
    {
        using (Launch game = new Launch())
        {
            game.Play();
            Transform hoop = game.NextHoop();
            game.Float(hoop.position.y);
            game.Scene.Wait(2.5f);
            Assert.Equal(1, game.Scene.Run.HoopsPassed);
            Assert.Equal("1", game.Scene.HoopsPassedText.text);
            tk2dSpriteAnimator stars = hoop.Find("SuccessStars").GetComponent<tk2dSpriteAnimator>();
            Assert.True(stars.gameObject.activeSelf && stars.Playing);
            Assert.Equal(1, game.Count("Sound: hoop"));
        }
    }

    [Fact]
    public void HittingABarrierEndsTheRunWithANewBestOrYouMissed()
    {
        using (Launch game = new Launch())
        {
            game.Play();
            game.Float(game.NextHoop().position.y);
            // After the first hoop is passed, putting the pig 3 below the next hoop is expected to
            // hit its barrier and end the run with a score of 1.
            game.Scene.Wait(2.3f);
            game.Float(game.NextHoop().position.y - 3);
            game.Scene.Wait(2.5f);
            Assert.True(game.OnScreen("GameOverScreen") && game.OnScreen("NewHighScore") && game.OnScreen("TweetButton"));
            Assert.False(game.OnScreen("YouMissed"));
            Assert.Equal("Your Score: 1", game.Scene.FinalHoopText.text);
            Assert.Equal("Best: 1", game.Scene.BestHoopText.text);
            // The prefs file is expected to hold only the high score.
            Assert.Equal(new[] { "HighScore=1" }, File.ReadAllLines(PlayerPrefs.path));
            Assert.Contains(1L, PlayGamesPlatform.Instance.Leaderboards["LEADERBOARD_ID_PLACEHOLDER"]);
            Assert.Equal(1, game.Count("Sound: cheer"));
            Assert.Contains("logEvent DiedScore_1_5", FlurryAgent.Instance.Sent);

            game.Scene.Tap("replay");
            game.Scene.Wait(1);
            // Three above the hoop the pig misses it, ending the run with a score of 0, so the
            // screen shows "You missed" and no new best.
            game.Float(game.NextHoop().position.y + 3);
            game.Scene.Wait(2.5f);
            Assert.True(game.OnScreen("YouMissed"));
            Assert.False(game.OnScreen("NewHighScore") || game.OnScreen("TweetButton"));
            Assert.Contains("Best: 1", game.Scene.Status());
            Assert.Contains("Your Score: 0", game.Scene.Status());
            Assert.Contains("logEvent DiedScore_0", FlurryAgent.Instance.Sent);
        }
    }

    [Theory]
    [InlineData(8, "DiedScore_6_10")]
    [InlineData(15, "DiedScore_11_20")]
    [InlineData(25, "DiedScore_21_30")]
    [InlineData(35, "DiedScore_35")]
    public void EachScoreBandHasItsAnalyticsEvent(int score, string eventName)
    {
        using (Launch game = new Launch())
        {
            game.Play();
            // The score is set and Died is called directly, without playing to it; a score of 8,
            // for example, falls in the band logged as DiedScore_6_10.
            game.Scene.Run.HoopsPassed = score;
            game.Scene.Run.Died();
            Assert.Equal("logEvent " + eventName, FlurryAgent.Instance.Sent.Last());
        }
    }

    [Theory]
    [InlineData(40, false, false)]
    [InlineData(25, true, false)]
    [InlineData(10, false, true)]
    [InlineData(1, false, false)]
    public void TheCrashSpriteFollowsThePigsHeightAndHides(float above, bool upper, bool lower)
    {
        using (Launch game = new Launch())
        {
            game.Play();
            Transform barrier = game.NextHoop().Find("Barrier");
            game.Scene.Wait(0.1f);
            game.Float(barrier.position.y + above);
            // The trigger message goes straight to the barrier instead of coming from physics.
            // With the pig 25 above the barrier only the upper crash sprite shows, with 10 above
            // only the lower one shows, and with 40 or 1 above neither shows.
            barrier.gameObject.SendMessage("OnTriggerEnter2D", game.Scene.Pig.GetComponent<Collider2D>());
            Assert.True(game.OnScreen("GameOverScreen"));
            Assert.Equal(upper, barrier.Find("UpperCrashSprite").gameObject.activeSelf);
            Assert.Equal(lower, barrier.Find("LowerCrashSprite").gameObject.activeSelf);
            // Both crash sprites are expected to be hidden again within 0.35 seconds.
            game.Scene.Wait(0.35f);
            Assert.False(barrier.Find("UpperCrashSprite").gameObject.activeSelf || barrier.Find("LowerCrashSprite").gameObject.activeSelf);
        }
    }
}
