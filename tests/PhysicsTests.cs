/*
 * Builds the Guillotine, Brushing and Sniper microgames from bare GameObjects inside Play. Each
 * script's references are wired by hand, or through Set for private fields, and the games are then
 * driven frame by frame with stick spins, stick positions and button presses. The Guillotine test
 * checks that spinning raises the blade, that the blade holds still when input stops, and that a
 * drop at the top frees the skull and wins after a delay. The Brushing tests keep the brush under
 * a horn, or never touching it. The Sniper tests steer a crosshair onto kittens or the lamb and
 * check which text fades in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

public class GuillotineTests : GameRun
{
    [Fact]
    public void SpinningRaisesTheBladeAndADropSucceedsAfter500Frames()
    {
        // These are declared outside the Play lambda so the lambda can assign them and the
        // assertions can read them afterwards.
        SpinInput_Guillotine blade = null;
        SpriteSwitcher prompt = null;
        SpriteRenderer rope = null, frame = null, skull = null;
        Play(() =>
        {
            rope = Renderer("Rope");
            frame = Renderer("Frame");
            skull = Renderer("Skull");
            // The skull stays kinematic until the drop; after the button press the test expects it
            // to be non-kinematic and falling.
            skull.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            prompt = Scenes.Make<SpriteSwitcher>("Prompt", p =>
            {
                p.gameObject.AddComponent<SpriteRenderer>();
                p.sprites = Sprites("Stick", 2);
                p.buttonA = Sprites("A", 2);
                p.interval = 0.5f;
            });
            blade = Scenes.Make<SpinInput_Guillotine>("Blade", b =>
            {
                b.gameObject.AddComponent<Rigidbody2D>();
                b.guillotine = rope.gameObject;
                b.guillotine_sprite = frame.gameObject;
                // There are four frame sprites, and the fourth is expected once the blade reaches
                // the top.
                b.guillotine_sprites.AddRange(Sprites("Frame", 4));
                b.skull = skull.gameObject;
                b.dead_Skull = Scenes.Blank("Dead");
                b.guillotineFall_no_rope = Scenes.Blank("No rope");
                b.UI = prompt.gameObject;
            });
        });
        Assert.Equal(0, blade.transform.position.y, 2);
        // A small spin one way and then back must leave the blade's vertical velocity within
        // -1..1, so turning back and forth does not launch it.
        Spin(-10);
        Spin(20);
        Assert.InRange(blade.GetComponent<Rigidbody2D>().velocity.y, -1, 1);

        // Thirty strong spins raise the blade part of the way. After the stick is released it must
        // sit between 0.5 and 1.7 and hold that height to three decimals for another second, so it
        // does not slide back down.
        for (int i = 0; i < 30; i++)
            Spin(-40);
        Stick(0, 0);
        Scenes.Run(1);
        float height = blade.transform.position.y;
        Assert.InRange(height, 0.5f, 1.7f);
        Scenes.Run(1);
        Assert.Equal(height, blade.transform.position.y, 3);

        // Spins until the blade reaches 1.75 or 300 spins have passed, whichever comes first, so
        // the loop cannot run forever if the blade stalls.
        for (int i = 0; i < 300 && blade.transform.position.y < 1.75f; i++)
            Spin(-40);
        Stick(0, 0);
        Scenes.Run(0.6f);
        Assert.Same(blade.guillotine_sprites[3], frame.sprite);
        Assert.InRange(blade.transform.position.y, 1.6f, 1.75f);
        // At the top, the prompt must show one of its buttonA sprites, which alternate every 0.5
        // seconds.
        Assert.Contains(prompt.GetComponent<SpriteRenderer>().sprite, prompt.buttonA);

        // Pressing button 0 at the top swaps the rope sprite for guillotineFall_no_rope and the
        // skull sprite for dead_Skull, all within the same press.
        Press(KeyCode.Joystick1Button0);
        Assert.Same(blade.guillotineFall_no_rope, rope.sprite);
        Assert.Same(blade.dead_Skull, skull.sprite);
        Assert.False(skull.GetComponent<Rigidbody2D>().isKinematic);
        // At 7.9 seconds after the drop, the prompt is hidden and the skull has fallen below -10,
        // yet the win is logged only between 7.9 and 8.4 seconds.
        Scenes.Run(7.9f);
        Assert.False(prompt.gameObject.activeSelf);
        Assert.True(skull.transform.position.y < -10);
        Assert.False(Logged("You win lol"));
        Scenes.Run(0.5f);
        Assert.True(Logged("You win lol"));
        Assert.True(Logged("HAHAHA"));
    }
}

public class BrushingTests : GameRun
{
    CollisionChecker checker;
    Horn_Moving horn;
    GameObject gauge;

    /// <summary>
    /// hornX places the horn: 0 puts it in the brush's reach, and 5 keeps it out of reach so the
    /// brush never touches it.
    /// </summary>
    void Build(float hornX)
    {
        Play(() =>
        {
            gauge = new GameObject("Gauge");
            // The gauge starts at a y scale of 2. A win is expected to leave it at 2 with local y
            // 0, and a loss at 0.
            gauge.transform.localScale = new Vector3(1, 2, 1);
            horn = Scenes.Make<Horn_Moving>("Horn", h =>
            {
                h.gameObject.AddComponent<SpriteRenderer>();
                // The horn collider is three units tall, which gives the brush a band to stay
                // inside.
                h.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 3);
                h.transform.position = new Vector3(hornX, 0);
            });
            checker = Scenes.Make<CollisionChecker>("Brush", c =>
            {
                c.gameObject.AddComponent<Rigidbody2D>();
                c.gameObject.AddComponent<BoxCollider2D>();
                c.gameObject.AddComponent<SpinInput>();
                c.gauge = gauge;
                c.horn = horn.gameObject;
                c.horn_states.AddRange(Sprites("Horn", 3));
                c.toothBrush = new GameObject("Toothbrush");
            });
        });
    }

    [Fact]
    public void BrushingTheDriftingHornFillsTheGauge()
    {
        Build(0);
        var hornSprites = new HashSet<Sprite>();
        var angles = new List<float>();
        Transform brush = checker.transform;
        Spin(-10);
        Spin(20);
        Assert.InRange(brush.GetComponent<Rigidbody2D>().velocity.y, -1, 1);
        // Runs for up to 480 frames, ending early once the win is logged. The brush spins upward
        // while it is below the horn; otherwise the stick is released for one frame, so the brush
        // follows the horn as it drifts.
        for (int i = 0; i < 480 && !Logged("You win lol"); i++)
        {
            if (brush.position.y < horn.transform.position.y)
                Spin(-40);
            else
            {
                Stick(0, 0);
                Scenes.Frame();
            }
            // The brush must never leave -3.2..3.2 while it is being driven.
            Assert.InRange(brush.position.y, -3.2f, 3.2f);
            hornSprites.Add(horn.GetComponent<SpriteRenderer>().sprite);
            angles.Add(Angle(checker.toothBrush.transform));
        }
        Assert.True(Logged("HAHAHA"));
        Assert.False(Logged("AWWWWW"));
        Assert.Equal(2, gauge.transform.localScale.y);
        Assert.Equal(0, gauge.transform.localPosition.y);
        // The non-null horn sprites seen must equal horn_states after its first entry, so brushing
        // moved through every later state.
        Assert.Equal(checker.horn_states.Skip(1), hornSprites.Where(s => s != null));
        // The toothbrush angle must stay within -30..95 and must reach both above 90 and below
        // -25, so it swings across almost the whole range.
        Assert.All(angles, a => Assert.InRange(a, -30.01f, 95.01f));
        Assert.Contains(angles, a => a > 90);
        Assert.Contains(angles, a => a < -25);
    }

    [Fact]
    public void NeverTouchingFailsAfterEightSeconds()
    {
        Build(5);
        // With the horn out of reach, the loss is logged between 7.9 and 8.1 seconds, and the
        // gauge ends at 0.
        Scenes.Run(7.9f);
        Assert.False(Logged("AWWWWW"));
        Scenes.Run(0.2f);
        Assert.True(Logged("AWWWWW"));
        Assert.Equal(0, gauge.transform.localScale.y);
    }
}

public class SniperTests : GameRun
{
    SniperPlayer sniper;
    GameObject lamb;
    SpriteRenderer background;
    TextMeshProUGUI win, lose;

    void Build()
    {
        Play(() =>
        {
            GameObject kitten = Host.Prefab("Kitten");
            kitten.AddComponent<SpriteRenderer>();
            kitten.AddComponent<BoxCollider2D>();
            // Each kitten gets three alive sprites and three dead sprites; a shot kitten's corpse
            // is picked by its index.
            kitten.AddComponent<SniperKittens>().Set("aliveSprites", Sprites("Kitten", 3)).Set("deadSprites", Sprites("Corpse", 3));
            lamb = new GameObject("Lamb");
            lamb.transform.position = new Vector3(0, -3);
            // The lamb sits below the spawn row with a 2×2 collider, so the crosshair can be
            // steered onto it and fired.
            lamb.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            background = Renderer("Background");
            win = Scenes.Text("Win");
            lose = Scenes.Text("Lose");
            // Both texts start fully transparent; a result is shown by fading one of them in to an
            // alpha of 1.
            win.color = lose.color = new Color(1, 1, 1, 0);
            // The tag lets the test find corpse objects with FindGameObjectsWithTag after a kitten
            // is shot.
            kitten.tag = "Kitten";
            sniper = Scenes.Make<SniperPlayer>("Crosshair", s =>
            {
                s.gameObject.AddComponent<CircleCollider2D>();
                // There are three spawns, at x -4, 0 and 4 and y 2, and two targets are needed.
                // The flash curve rises to 0.5 at its midpoint and falls back to 0.
                s.Set("numberTargetToHit", 2).Set("moveSpeed", 6f).Set("target", kitten.GetComponent<SniperKittens>())
                .Set("targetSpawnTransforms", new[] { -4f, 0f, 4f }.Select(x => Renderer("Spawn", x, 2).transform).ToArray())
                .Set("spriteMaskTransform", new GameObject("Mask").transform).Set("blackMaskSpriteRenderer", Renderer("Black"))
                .Set("crossAirSpriteRenderer", Renderer("Cross")).Set("winText", win).Set("looseText", lose).Set("Lamb", lamb)
                .Set("timeText", Scenes.Text("Time")).Set("background", background)
                .Set("backgroundFlashCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.5f), new Keyframe(1, 0)));
            });
        });
    }

    void ShootAt(Vector3 target)
    {
        // The stick is pushed in proportion to the remaining offset until the crosshair is within
        // 0.15 of the target in the plane, or 600 frames have passed. The stick is then released
        // and button 0 fires.
        for (int i = 0; i < 600 && ((Vector2)(target - sniper.transform.position)).magnitude > 0.15f; i++)
        {
            Vector3 d = target - sniper.transform.position;
            Stick(d.x, d.y);
            Scenes.Frame();
        }
        Stick(0, 0);
        Press(KeyCode.Joystick1Button0);
    }

    [Fact]
    public void ShootingEveryKittenLeavesCorpsesAndWins()
    {
        Build();
        // targetGameObjects is private; the test needs the two spawned kittens, and expects them
        // on two different spawns.
        var kittens = (List<SniperKittens>)typeof(SniperPlayer).GetField("targetGameObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sniper);
        Assert.Equal(2, kittens.Select(k => k.transform.parent).Distinct().Count());
        foreach (SniperKittens kitten in kittens.ToList())
        {
            Transform spawn = kitten.transform.parent;
            Sprite[] dead = (Sprite[])typeof(SniperKittens).GetField("deadSprites", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kitten);
            // The corpse is read before the shot, because the kitten itself no longer exists
            // afterwards.
            Sprite corpse = dead[kitten.index];
            ShootAt(spawn.position);
            // A destroyed Unity object compares as false, so this checks that the shot removed the
            // kitten.
            Assert.False(kitten);
            // The background alpha drops below 1 right after a hit and is back at 1 within 0.3
            // seconds.
            Assert.True(background.color.a < 1);
            Assert.Contains(GameObject.FindGameObjectsWithTag("Kitten"), k => k.transform.parent == spawn && k.GetComponent<SpriteRenderer>().sprite == corpse);
            Scenes.Run(0.3f);
            Assert.Equal(1, background.color.a);
        }
        // The win text is fully faded in by 1.5 seconds after the last kitten is shot.
        Scenes.Run(1.5f);
        Assert.True(win.color.a >= 1);
        Assert.True(Logged("HAHAHA"));
    }

    [Fact]
    public void ShootingTheLambLoses()
    {
        Build();
        ShootAt(lamb.transform.position);
        Scenes.Run(1.5f);
        Assert.True(lose.color.a >= 1);
        // Shooting the lamb fades in only the lose text; the win text stays at alpha 0.
        Assert.Equal(0, win.color.a);
        Assert.True(Logged("AWWWWW"));
    }
}
