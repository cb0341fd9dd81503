/*
 * Checks the tower mode, launched with pt set to true, in which ring towers come from a pool,
 * scroll left and go back to it, the pig jumps on a hold, and a touched ring scores. Each test
 * starts a fresh Launch and moves time on with Wait and Hold, then reads tower positions, the
 * pig's state and the run's counters.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class PTTests
{
    /// <summary>
    /// Despawned towers stay on as inactive children of RingTowers, so only active ones are kept;
    /// sorting by falling x puts the newest, rightmost tower first and the oldest last.
    /// </summary>
    private static List<Transform> Towers(Launch game)
    {
        return game.Scene.RingTowers.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderByDescending(t => t.position.x).ToList();
    }

    [Fact]
    public void TowersComeEveryIntervalAboveTheLastAndGoBackToThePool()
    {
        using (Launch game = new Launch(pt: true))
        {
            // No tower at 1.25 s but exactly one at 1.35 s, so the first spawn falls between the
            // two.
            game.Scene.Wait(1.25f);
            Assert.Empty(Towers(game));
            game.Scene.Wait(0.1f);
            Transform first = Towers(game).Single();
            Assert.InRange(first.position.y, -29f, 0f);
            float x = first.position.x;
            game.Scene.Wait(1.2f);
            // Moving 4.8 units in 1.2 s is a scroll speed of 4 units per second.
            Assert.Equal(x - 4.8f, first.position.x, 2);
            Assert.Single(Towers(game));
            game.Scene.Wait(0.15f);
            float rise = Towers(game)[0].position.y - first.position.y;
            // The next tower must stand 16 to 22 above the last, or that same rise less 29, which
            // keeps it within the 29-unit span checked above.
            Assert.True(rise >= 16 && rise <= 22 || rise >= 16 - 29 && rise <= 22 - 29, rise.ToString());

            // After 22.4 more seconds the first tower is the oldest active one; 0.3 s later it has
            // been despawned, and 1.3 s after that the pool hands it out again, with 19 towers
            // under RingTowers in all.
            game.Scene.Wait(22.4f);
            Assert.Same(first, Towers(game).Last());
            game.Scene.Wait(0.3f);
            Assert.False(first.gameObject.activeSelf);
            game.Scene.Wait(1.3f);
            Assert.True(first.gameObject.activeSelf);
            Assert.Equal(19, game.Scene.RingTowers.transform.Cast<Transform>().Count());
        }
    }

    [Fact]
    public void AHoldJumpsThePigAndAgainOnceItIsGrounded()
    {
        using (Launch game = new Launch(pt: true))
        {
            Transform pig = game.Scene.PTPig.transform;
            game.Scene.Hold(0.2f);
            game.Scene.Wait(0.3f);
            Assert.True(pig.position.y > -20);
            Assert.False(game.Scene.PTPig.grounded);
            game.Scene.Wait(1);
            // By then the pig has landed at its ground height of -32.5 and may jump again.
            Assert.Equal(-32.5f, pig.position.y, 2);
            Assert.True(game.Scene.PTPig.grounded);
            game.Scene.Hold(0.2f);
            game.Scene.Wait(0.3f);
            Assert.True(pig.position.y > -20);
        }
    }

    [Fact]
    public void ARingTouchedCountsOnceAsAPassedHoopAndAgainAfterReuse()
    {
        using (Launch game = new Launch(pt: true))
        {
            game.Scene.Wait(1.4f);
            Transform tower = Towers(game).Single();
            SpawnPool pool = PoolManager.Pools["RingTowers"];
            // x 0 and y -32.5 put the ring on the pig; moving it to 30 and back gives a second
            // touch within the same spawn, yet the hoop, its text and its sound each count once.
            foreach (float x in new[] { 0f, 30f, 0f })
            {
                tower.position = new Vector3(x, -32.5f, 11);
                game.Scene.Wait(0.05f);
            }
            Assert.Equal(1, game.Scene.Run.HoopsPassed);
            Assert.Equal("1", game.Scene.HoopsPassedText.text);
            Assert.Equal(1, game.Count("Sound: hoop"));

            // Spawning again returns the same Transform, and a new touch counts, so the once-only
            // rule lasts one spawn.
            pool.Despawn(tower);
            game.Scene.Wait(0.05f);
            Assert.Same(tower, pool.Spawn(pool.prefabs["PTRingTower"]));
            tower.position = new Vector3(0, -32.5f, 11);
            game.Scene.Wait(0.05f);
            Assert.Equal(2, game.Scene.Run.HoopsPassed);
        }
    }
}
