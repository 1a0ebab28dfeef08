/*
 * Builds a rhythm microgame with four lanes, an arrow prefab carrying one sprite per lane, and a
 * 32-second song, then advances frames until the song reaches chosen times. It checks the arrow
 * schedule, the penalty for a stray key, a hit just before an arrow's time, a miss just after one,
 * pause and twist handling, and the win at the song's end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RhythmTests : GameRun
{
    RhythmManager rhythm;
    GameManager game;

    void Build()
    {
        Play(() =>
        {
            GameObject prefab = Host.Prefab("Arrow");
            var graphic = new GameObject("Graphic");
            graphic.AddComponent<SpriteRenderer>();
            graphic.transform.SetParent(prefab.transform);
            RhythmArrow arrow = prefab.AddComponent<RhythmArrow>();
            arrow.graphicObj = graphic;
            Sprite[] directions = Sprites("Arrow", 4);
            arrow.arrow0 = directions[0];
            arrow.arrow1 = directions[1];
            arrow.arrow2 = directions[2];
            arrow.arrow3 = directions[3];
            rhythm = Scenes.Make<RhythmManager>("Rhythm", r =>
            {
                // The lanes sit at x -1.5, -0.5, 0.5 and 1.5.
                r.lanes.AddRange(Enumerable.Range(0, 4).Select(i => Renderer("Lane " + i, i - 1.5f).gameObject));
                r.rhythmArrowPrefab = prefab;
                r.clip = Scenes.Clip("Song", 32);
                r.twistAnim = new GameObject("Twist").AddComponent<Animation>();
                r.twistAnim.clip = new AnimationClip { length = 1 };
                r.jesterDance = Renderer("Jester").gameObject.AddComponent<DanceAnim>();
                r.jesterDance.sprites.AddRange(Sprites("Dance", 3));
                r.audioSrcHit = Scenes.Sound("Hit");
                r.audioSrcMiss = Scenes.Sound("Miss");
            });
        });
        game = GameManager.instance;
    }

    void RunTo(float songPosition)
    {
        // Advances one frame at a time until songPosition reaches the target, stopping after 3000
        // frames in case the song stalls.
        for (int i = 0; i < 3000 && rhythm.songPosition < songPosition; i++)
            Scenes.Frame();
    }

    [Fact]
    public void ArrowsAreHitOrMissedOnTheSongsTimeUntilItsEnd()
    {
        Build();
        RhythmArrow[] arrows = rhythm.rhythmArrows.ToArray();
        // Arrows start between 4 and 6 seconds, end between 30 and 32, and are spaced 1 to 3
        // seconds apart. Each arrow is placed under its lane and shows that lane's sprite.
        Assert.InRange(arrows[0].targetSongTime, 4, 6);
        Assert.InRange(arrows.Last().targetSongTime, 30, 32);
        Assert.All(arrows.Zip(arrows.Skip(1)), p => Assert.InRange(p.Second.targetSongTime - p.First.targetSongTime, 1, 3));
        Assert.All(arrows, a => Assert.Same(rhythm.lanes[a.laneIndex].transform, a.transform.parent));
        Assert.All(arrows, a => Assert.Same(new[] { a.arrow0, a.arrow1, a.arrow2, a.arrow3 }[a.laneIndex], a.graphicObj.GetComponent<SpriteRenderer>().sprite));

        RunTo(1);
        float happiness = game.happiness;
        // A key pressed at song time 1, with no arrow near, costs 1 happiness.
        Press(KeyCode.Alpha1);
        Assert.Equal(happiness - 1, game.happiness, 1);

        RhythmArrow first = arrows[0];
        // Pressing 0.2 seconds early still counts as a hit. The arrow turns pale green and shrinks
        // to 0.1, the jester shows dance sprite 1, the hit sound plays and happiness rises.
        RunTo(first.targetSongTime - 0.2f);
        happiness = game.happiness;
        Press(new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 }[first.laneIndex]);
        SpriteRenderer graphic = first.graphicObj.GetComponent<SpriteRenderer>();
        Assert.Equal(new Color(0.8f, 1f, 0.8f), graphic.color);
        Assert.Equal(0.1f, graphic.transform.localScale.x);
        Assert.Same(rhythm.jesterDance.sprites[1], rhythm.jesterDance.GetComponent<SpriteRenderer>().sprite);
        Assert.True(rhythm.audioSrcHit.isPlaying);
        Assert.True(game.happiness > happiness);

        RhythmArrow second = arrows[1];
        // Between 0.4 and 0.6 seconds past its time, an unpressed arrow turns dark red and costs 1
        // happiness.
        RunTo(second.targetSongTime + 0.4f);
        happiness = game.happiness;
        RunTo(second.targetSongTime + 0.6f);
        Assert.Equal(new Color(0.5f, 0.1f, 0.1f), second.graphicObj.GetComponent<SpriteRenderer>().color);
        Assert.Equal(happiness - 1, game.happiness, 1);

        game.PauseMiniGame();
        Assert.False(game.isMusicPlaying());
        game.ResumeMiniGame();
        Assert.True(game.isMusicPlaying());
        game.DoTwist();
        Scenes.Run(1.1f);
        Assert.True(Logged("RHYTHM TWIST"));
        Assert.True(rhythm.twistAnim.isPlaying);

        game.happiness = 20;
        // At a happiness of 20, the win is logged between song positions 34.9 and 35, past the end
        // of the 32-second clip.
        RunTo(34.9f);
        Assert.False(Logged("HAHAHA"));
        RunTo(35);
        Assert.True(Logged("HAHAHA"));
    }
}
