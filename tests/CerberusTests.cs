/*
 * Builds a Cerberus runner scene in code and plays it through in one test. It covers rail changes
 * by the vertical stick, a fire costing happiness and speed while the ground wraps, twists chosen
 * by random seeds, a jumped big fire raising happiness, and the line logged when the round timer
 * ends. Each stage starts from the state the one before it left, so their order matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CerberusTests : GameRun
{
    [Fact]
    public void RunnerChangesRailsTakesFireAndJumpsBigFiresUntilTheTimerEnds()
    {
        CerberusModifiers mods = null;
        CerberusPlayer runner = null;
        ParticleSystem particles = null;
        GameObject[] grounds = null;
        List<Transform> rails = null;
        var fires = new List<GameObject>();
        Play(() =>
        {
            // Rails are at y 1, 0 and -1 and the spawns at x 10 on the same heights, so index 0 is
            // the top rail.
            rails = new List<Transform> { Renderer("Rail 0", 0, 1).transform, Renderer("Rail 1", 0, 0).transform, Renderer("Rail 2", 0, -1).transform };
            var spawns = new List<Transform> { Renderer("Spawn 0", 10, 1).transform, Renderer("Spawn 1", 10, 0).transform, Renderer("Spawn 2", 10, -1).transform };
            GameObject fire = Host.Prefab("Fire");
            fire.tag = "Obstacle";
            fire.AddComponent<BoxCollider2D>().isTrigger = true;
            GameObject bigFire = Host.Prefab("Big Fire");
            bigFire.tag = "ObstacleJumpable";
            bigFire.AddComponent<BoxCollider2D>().isTrigger = true;
            var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            mods = Scenes.Make<CerberusModifiers>("Modifiers", m => m.Set("railsPositions", rails).Set("firesSpawnPositions", spawns)
                .Set("middleRow", rails[1]).Set("gameplaySpeed", 2f).Set("gameplaySpeedIncrementor", 0.05f));
            SpriteRenderer sprite = Renderer("Runner Sprite");
            runner = Scenes.Make<CerberusPlayer>("Runner", p =>
            {
                p.gameObject.AddComponent<BoxCollider2D>();
                sprite.transform.SetParent(p.transform);
                particles = new GameObject("Particles").AddComponent<ParticleSystem>();
                // A timer range of 25 to 25 fixes the round length that the final 25 second run
                // relies on.
                p.Set("modManager", mods).Set("obstacleTag", "Obstacle").Set("playerSprite", sprite.gameObject).Set("jumpCurve", curve)
                    .Set("runParticles", particles).Set("timerMinAndMax", new[] { 25f, 25f });
            });
            mods.Set("player", runner.transform);
            CerberusCerberus cerberus = Scenes.Make<CerberusCerberus>("Cerberus", c => c.Set("modManager", mods).Set("cerberusFire", fire)
                .Set("cerberusBigFire", bigFire).Set("attackMoveSpeed", 5f).Set("floatAnimSpeed", 1f).Set("floatingRange", 0.5f)
                .Set("bigFireCountdownMin", 0).Set("bigFireCountdownMax", 1).Set("floatingCurve", curve).Set("activeFires", fires)
                .Set("musicclip", Scenes.Clip("Cerberus", 60)));
            grounds = new[] { Renderer("Ground 0").gameObject, Renderer("Ground 1", 15.3f).gameObject };
            Scenes.Make<CerberusParallax>("Parallax", p => p.Set("modManager", mods).Set("cerberus", cerberus).Set("grounds", grounds)
                .Set("metros", new[] { new GameObject("Metro 0"), new GameObject("Metro 1") })
                .Set("pillarsBack", new[] { new GameObject("Pillar 0"), new GameObject("Pillar 1") }).Set("xLimit", -15f));
        });
        GameManager game = GameManager.instance;
        var hitbox = runner.GetComponent<BoxCollider2D>();
        Assert.Same(rails[0], runner.transform.parent);

        // From the top rail, a down stick moves to rail 1, neutral keeps it there, down again
        // reaches rail 2, neutral holds, and up returns to rail 1; each 0.6 s run must end exactly
        // on the rail's y.
        foreach ((float stick, int rail) in new[] { (-1f, 1), (0f, 1), (-1f, 2), (0f, 2), (1f, 1) })
        {
            Stick(0, stick);
            Scenes.Run(0.6f);
            Assert.Same(rails[rail], runner.transform.parent);
            Assert.Equal(rails[rail].position.y, runner.transform.position.y);
        }
        Stick(0, 0);
        // Run particles follow five times gameplaySpeed, here 10, compared to one decimal place.
        Assert.Equal(5 * mods.gameplaySpeed, particles.velocityOverLifetime.speedModifier, 1);

        bool hit = false, wrapped = false;
        // The frame in which a fire lowers happiness must take exactly 1 from it and leave 90% of
        // the speed read just before, so a speed of 2 would become 1.8.
        for (int i = 0; i < 600 && !hit; i++)
        {
            float happiness = game.happiness, speed = mods.gameplaySpeed, x = grounds[0].transform.position.x;
            Scenes.Frame();
            hit = game.happiness < happiness;
            wrapped |= grounds[0].transform.position.x > x;
            if (hit)
            {
                Assert.Equal(happiness - 1, game.happiness, 1);
                Assert.Equal(speed * 0.9f, mods.gameplaySpeed, 1);
            }
        }
        Assert.True(hit);
        Assert.True(wrapped);

        // The runner goes to the bottom rail first, so the next twist must bring it to the middle
        // rail when two rails remain.
        Stick(0, -1);
        Scenes.Run(0.6f);
        Stick(0, 0);
        // Seeds fix the twist: seed 2 leaves two rails and two spawns with big fires off, seed 0
        // turns big fires on, and seed 2 again keeps two rails.
        Random.InitState(2);
        game.DoTwist();
        Scenes.Run(1.1f);
        Assert.Equal(2, mods.railsPositions.Count);
        Assert.Equal(2, mods.firesSpawnPositions.Count);
        Assert.False(mods.shouldBigFireSpawn);
        Assert.Equal(rails[1].position.y, runner.transform.position.y);
        Random.InitState(0);
        game.DoTwist();
        Scenes.Run(1.1f);
        Assert.True(mods.shouldBigFireSpawn);
        Random.InitState(2);
        game.DoTwist();
        Scenes.Run(1.1f);
        Assert.Equal(2, mods.railsPositions.Count);

        bool jumped = false, passed = false;
        // The jump button is held for a single frame once the first live big fire is under 1.6
        // units ahead. The assignment in the call both marks the jump as done and passes true. The
        // fire counts as passed when the hitbox touches it, and that frame must raise happiness.
        for (int i = 0; i < 600 && !passed; i++)
        {
            GameObject big = fires.FirstOrDefault(f => f && f.CompareTag("ObstacleJumpable"));
            float happiness = game.happiness;
            if (big && !jumped && big.transform.position.x - runner.transform.position.x < 1.6f)
                Input.SetKey(KeyCode.Joystick1Button0, jumped = true);
            Scenes.Frame();
            Input.SetKey(KeyCode.Joystick1Button0, false);
            passed = big && hitbox.IsTouching(big.GetComponent<BoxCollider2D>());
            if (passed)
                Assert.True(game.happiness > happiness);
        }
        Assert.True(passed);
        // With happiness set to 10, running through the 25 second timer must log HAHAHA, absent
        // until now.
        Assert.False(Logged("HAHAHA"));
        game.happiness = 10;
        Scenes.Run(25);
        Assert.True(Logged("HAHAHA"));
    }
}
