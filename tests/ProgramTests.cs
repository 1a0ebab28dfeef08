/*
 * Runs the whole game through GameManager, starting from the Main scene: boot, title, sessions,
 * scene loads, interventions, twists, music, debug UI and the laughter bar. Boot starts the scenes
 * and waits 2.1 seconds. StartSession then presses Space and waits until the Wait scene is the
 * current one. Scene returns the last name in SceneManager.loaded, so its checks follow the most
 * recent load. The twist test removes its listener from the static evtTwist in finally, so the
 * listener does not carry over into other tests.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgramTests : GameRun
{
    GameManager game;

    void Boot()
    {
        Scenes.Start();
        game = GameManager.instance;
        Scenes.Run(2.1f);
    }

    void StartSession()
    {
        Boot();
        Press(KeyCode.Space);
        Scenes.Run(2.1f);
        Assert.Equal(Scenes.Wait, game.currentLoadedScene);
    }

    static string Scene()
    {
        return SceneManager.loaded.Last();
    }

    [Fact]
    public void BootKeepsTheFirstManagerAndLoadsTheTitle()
    {
        Boot();
        // After boot, only Main and Title are loaded, in that order.
        Assert.Equal(new[] { Scenes.Main, Scenes.Title }, SceneManager.loaded);
        // The manager owns three distinct looping music sources.
        Assert.Equal(3, game.musicAudioSources.Distinct().Count(s => s && s.loop));
        Assert.Equal(new[] { Scenes.Wait, Scenes.Words }, game.debugSceneDropdown.options.Select(o => o.text));

        // A second GameManager must destroy its own component but keep its GameObject, leave
        // instance unchanged and add no music sources.
        GameManager second = Scenes.Make<GameManager>("Second", g => g.musicSourcePrefab = game.musicSourcePrefab);
        Scenes.Frame();
        Assert.False(second);
        Assert.True(second.gameObject);
        Assert.Same(game, GameManager.instance);
        Assert.Equal(3, game.musicAudioSources.Count(s => s));
        float happiness = game.happiness;
        GameManager.SignalDamage(2);
        Assert.Equal(happiness - 2, game.happiness);
    }

    [Fact]
    public void TitlePlaysItsMusicAndSpaceStartsASession()
    {
        Boot();
        Assert.True(game.isMusicPlaying());
        Assert.Equal("Title Music", game.musicAudioSources[game.musicPlayerIndex].clip.name);
        // Starting a session resets happiness from 3 to about 10, sets the intervention countdown
        // within 10..16, and by the next frame has loaded Wait and removed the menu manager.
        game.happiness = 3;

        Press(KeyCode.Space);
        Assert.True(game.isGaming);
        Assert.InRange(game.interventionCountdown, 10, 16);
        Assert.InRange(game.happiness, 10, 10.1f);
        Scenes.Frame();
        Assert.Equal(Scenes.Wait, Scene());
        Assert.False(Object.FindObjectOfType(typeof(MainMenuManager)));
    }

    [Fact]
    public void EscapeOnTheTitleQuits()
    {
        Boot();
        Press(KeyCode.Escape);
        Assert.True(Host.quit);
    }

    [Fact]
    public void ALoadedSceneStartsPausedAndResumesTwoSecondsLater()
    {
        StartSession();
        // Of two loads requested in the same frame, the later one, Wait, is the scene that ends up
        // loaded.
        game.LoadScene(Scenes.Words);
        game.LoadScene(Scenes.Wait);
        Scenes.Frame();
        Scenes.Frame();
        Assert.Equal(Scenes.Wait, Scene());
        var wait = (WaitManager)Object.FindObjectOfType(typeof(WaitManager));
        // The scene starts paused: its timer text stays empty until the two seconds have passed,
        // then reads "20".
        Assert.True(game.isMiniGamePaused);
        Scenes.Run(1.9f);
        Assert.Equal("", wait.textTimerOptional.text);
        Scenes.Run(0.2f);
        Assert.False(game.isMiniGamePaused);
        Assert.Equal("20", wait.textTimerOptional.text);

        game.LoadScene(Scenes.Wait);
        Scenes.Frame();
        // While a load is still LOADING, a call with true still ends with Words as the only scene
        // beside Main.
        Assert.Equal(GameManagerLoadState.LOADING, game.loadState);
        game.LoadScene(Scenes.Words, true);
        Scenes.Run(0.1f);
        Assert.Equal(new[] { Scenes.Main, Scenes.Words }, SceneManager.loaded);
        Assert.Equal(Scenes.Words, game.currentLoadedScene);
    }

    [Fact]
    public void SuccessLoadsTheNextGameAndFailuresEndTheSessionAtTheTitle()
    {
        StartSession();
        var first = Object.FindObjectOfType(typeof(WaitManager));
        GameManager.SignalGameSuccess();
        Assert.True(Logged("HAHAHA"));
        Scenes.Run(0.1f);
        // A success replaces the first WaitManager with a new one.
        Assert.False(first);
        Assert.True(Object.FindObjectOfType(typeof(WaitManager)));

        game.happiness = 4;
        GameManager.SignalGameFailed();
        Assert.True(Logged("AWWWWW"));
        // A failure costs 3 happiness, taking 4 down to 1. A second failure at 1 ends the session
        // and returns to the Title scene.
        Assert.Equal(1, game.happiness);
        Scenes.Run(0.1f);
        Assert.Equal(Scenes.Wait, Scene());
        GameManager.SignalGameFailed();
        Assert.False(game.isGaming);
        Scenes.Run(0.1f);
        Assert.Equal(Scenes.Title, Scene());

        game.happiness = 10;
        Scenes.Run(1);
        // Outside a session, happiness rises by about 26/60 in one second, taking 10 to about
        // 10.43.
        Assert.Equal(10 + 26 / 60f, game.happiness, 2);
    }

    [Fact]
    public void AnInterventionLeadsToAMicrogame()
    {
        StartSession();
        game.interventionCountdown = 0.01f;
        // Seed 0 makes the intervention pick a microgame: the game pauses, plays the intervention
        // sound and micro UI, resets the countdown, and loads Words after 1.1 seconds.
        Random.InitState(0);
        Scenes.Frame();
        Assert.True(game.isMiniGamePaused);
        Assert.True(game.soundSrcIntervention.isPlaying);
        Assert.True(game.microUi.isPlaying);
        Assert.InRange(game.interventionCountdown, 10, 16);
        Scenes.Run(1.1f);
        Assert.Equal(Scenes.Words, Scene());
        Scenes.Run(3);
        // Four seconds after the reset, the countdown is still within 10..16.
        Assert.InRange(game.interventionCountdown, 10, 16);
    }

    [Fact]
    public void AnInterventionTwistsTheGameAndTheNextOneIsAMicrogame()
    {
        StartSession();
        int twists = 0;
        UnityEngine.Events.UnityAction count = () => twists++;
        GameManager.evtTwist.AddListener(count);
        try
        {
            game.interventionCountdown = 0.01f;
            // Seed 1 makes the intervention a twist: evtTwist fires once after 1.1 seconds, the
            // game resumes, and Wait stays loaded.
            Random.InitState(1);
            Scenes.Frame();
            Assert.True(game.twistUi.isPlaying);
            Scenes.Run(1.1f);
            Assert.Equal(1, twists);
            Assert.False(game.isMiniGamePaused);
            Assert.Equal(Scenes.Wait, Scene());

            // Calling DoTwist directly pauses the game and raises evtTwist again after 1.1
            // seconds.
            game.DoTwist();
            Assert.True(game.isMiniGamePaused);
            Scenes.Run(1.1f);
            Assert.Equal(2, twists);

            game.interventionCountdown = 0.01f;
            // The same seed right after a twist now gives the micro UI and not the twist UI, so
            // the next intervention is a microgame.
            Random.InitState(1);
            Scenes.Frame();
            Assert.True(game.microUi.isPlaying);
            Assert.False(game.twistUi.isPlaying);
        }
        finally
        {
            GameManager.evtTwist.RemoveListener(count);
        }
    }

    [Fact]
    public void MusicButtonsRotatePlayersFadeSlideAndShowProgress()
    {
        Boot();
        AudioClip[] clips = { Scenes.Clip("One", 10), Scenes.Clip("Two", 10), Scenes.Clip("Three", 10) };
        TestButtonMusicPlayer buttons = Scenes.Make<TestButtonMusicPlayer>("Buttons", b =>
        {
            b.clip1 = clips[0];
            b.clip2 = clips[1];
            b.clip3 = clips[2];
        });
        TextMeshProUGUI progress = Scenes.Make<TextMeshProUGUI>("Progress", t => t.gameObject.AddComponent<MusicProgTest>());
        AudioSource title = game.musicAudioSources[game.musicPlayerIndex];

        // Play1 switches to another player. Over 0.25 seconds the title fades to about half
        // volume, and by 0.75 seconds it has stopped.
        buttons.Play1();
        AudioSource one = game.musicAudioSources[game.musicPlayerIndex];
        Assert.NotSame(title, one);
        Assert.Same(clips[0], one.clip);
        Scenes.Run(0.25f);
        Assert.InRange(title.volume, 0.4f, 0.6f);
        Scenes.Run(0.5f);
        Assert.False(title.isPlaying);
        // The progress reads 0.75 seconds of a 10-second clip, which is 0.075.
        Assert.InRange(float.Parse(progress.text), 0.07f, 0.075f);

        buttons.Pause();
        Assert.False(game.isMusicPlaying());
        Scenes.Run(1);
        buttons.Resume();
        // While paused, the play position stays at 0.75 for the whole second.
        Assert.Equal(0.75f, one.time, 2);
        buttons.PitchTest();
        Scenes.Run(0.5f);
        Assert.Equal(0.75f, one.pitch, 2);
        buttons.Stop();
        Scenes.Run(1);
        // Stop fades the volume to 0.5 after one second and stops the music by 2.1 seconds.
        Assert.Equal(0.5f, one.volume, 2);
        Scenes.Run(1.1f);
        Assert.False(game.isMusicPlaying());

        buttons.Play2();
        buttons.Play3();
        // Play2 and Play3 advance the players twice more, which rotates back to the title's player
        // and shows that there are three players in the cycle.
        Assert.Same(title, game.musicAudioSources[game.musicPlayerIndex]);
        GameManager.PlayRandomMusic();
        Assert.Contains(game.musicAudioSources[game.musicPlayerIndex].clip, game.randomMusicClips);
    }

    [Fact]
    public void DebugTextAndTheDropdownLoad()
    {
        Boot();
        // Outside a session, the intervention countdown shows as 0.
        Assert.Matches(@"^HAPPINESS: 10\.9\d*\nTimeTilIntervention: 0$", game.debugText.text);
        // Dropdown index 1 is Words, following the option order checked at boot.
        game.debugSceneDropdown.value = 1;
        game.DebugLoadThing();
        Scenes.Run(0.1f);
        Assert.Equal(Scenes.Words, Scene());
    }

    [Theory]
    [InlineData(26.5f, "WInScreen")]
    [InlineData(-0.5f, "LooseScreen")]
    public void TheLaughterBarFollowsHappinessAndEndsTheGame(float happiness, string scene)
    {
        Boot();
        var image = ((LaughterBar)Object.FindObjectOfType(typeof(LaughterBar))).GetComponent<UnityEngine.UI.Image>();
        game.happiness = 12.5f;
        Scenes.Frame();
        // A happiness of 12.5 selects the sprite named Laughter 13.
        Assert.Equal("Laughter 13", image.sprite.name);
        game.happiness = happiness;
        Scenes.Frame();
        Scenes.Frame();
        // Above 26 the game loads only WInScreen, below 0 only LooseScreen, and in either case
        // time is stopped.
        Assert.Equal(new[] { scene }, SceneManager.loaded);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TheLambPlaysTheStateOfItsLaughter()
    {
        Boot();
        Animator lamb = ((LambAnimationManager)Object.FindObjectOfType(typeof(LambAnimationManager))).GetComponent<Animator>();
        // The lamb sulks at boot, cries at 0 happiness and laughs at 26.
        Assert.Equal("Sulking", lamb.state);
        game.happiness = 0;
        Scenes.Frame();
        Assert.Equal("Crying", lamb.state);
        game.happiness = 26;
        Scenes.Frame();
        Assert.Equal("Laughing", lamb.state);
    }
}
