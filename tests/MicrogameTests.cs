/*
 * Drives the Words and Wait microgames through full scene loads from GameManager and judges each
 * outcome by the lines the game logs. WordsTests uses reflection to read the chosen word and find
 * which of the three on-screen options is correct, then presses the button at that option's
 * position. WaitTests lets the timer run with a pause in the middle, so that the paused seconds
 * can be seen not to count.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WordsTests : GameRun
{
    Microgame_Words_MasterScript words;

    /// <summary>
    /// Waits 2.1 seconds after loading so the game is past the two-second paused start that
    /// ProgramTests shows for a loaded scene, and only then looks up the script.
    /// </summary>
    void Load()
    {
        Scenes.Start();
        GameManager.instance.LoadScene(Scenes.Words, true);
        Scenes.Run(2.1f);
        words = (Microgame_Words_MasterScript)Object.FindObjectOfType(typeof(Microgame_Words_MasterScript));
    }

    KeyCode Key(bool right)
    {
        // Both indexWords and the randomWord key are private instance fields, so reflection is the
        // only way to reach the Words entry now on screen.
        var all = (IDictionary)typeof(Microgame_Words_MasterScript).GetField("indexWords", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(words);
        var word = (Words)all[typeof(Microgame_Words_MasterScript).GetField("randomWord", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(words)];
        // This confirms that the entry read is the one displayed before its answer is used to
        // choose a button.
        Assert.Equal(word.disorganizedWord, words.wordDisorganied.text);
        string[] options = { words.optionA.text, words.optionB.text, words.optionC.text };
        // The key order lines up with options A, B and C.
        KeyCode[] keys = { KeyCode.JoystickButton0, KeyCode.Joystick1Button1, KeyCode.Joystick1Button2 };
        // For a right answer this takes the index of the option equal to the answer; for a wrong
        // one, the first option that differs from it.
        return keys[right ? System.Array.IndexOf(options, word.answer) : System.Array.FindIndex(options, o => o != word.answer)];
    }

    [Fact]
    public void TheRightWordSucceeds()
    {
        Load();
        Press(Key(true));
        Assert.True(Logged("HAHAHA"));
        Assert.False(Logged("AWWWWW"));
    }

    [Fact]
    public void AWrongWordFails()
    {
        Load();
        Press(Key(false));
        Assert.True(Logged("AWWWWW"));
        Assert.False(Logged("HAHAHA"));
    }

    [Fact]
    public void NoAnswerInFourSecondsFails()
    {
        Load();
        // At 3.9 seconds the four-second limit has not run out, so nothing is logged yet; 0.2
        // seconds more passes it and logs both the timer line and the failure.
        Scenes.Run(3.9f);
        Assert.False(Logged("AWWWWW"));
        Scenes.Run(0.2f);
        Assert.True(Logged("timer lost"));
        Assert.True(Logged("AWWWWW"));
    }
}

public class WaitTests : GameRun
{
    [Fact]
    public void WaitingOutTheTimerSucceeds()
    {
        Scenes.Start();
        GameManager game = GameManager.instance;
        game.LoadScene(Scenes.Wait);
        Scenes.Run(2.1f);
        var wait = (WaitManager)Object.FindObjectOfType(typeof(WaitManager));
        // Loading the Wait scene starts one of the random music clips.
        Assert.Contains(game.musicAudioSources[game.musicPlayerIndex].clip, game.randomMusicClips);
        Scenes.Run(10);
        Assert.Equal("10", wait.textTimerOptional.text);
        game.PauseMiniGame();
        Scenes.Run(5);
        game.ResumeMiniGame();
        // The wait needs twenty unpaused seconds. Ten pass before the pause and 9.9 after it,
        // which is still short, and the next 0.2 crosses the limit, so the five paused seconds did
        // not count.
        Scenes.Run(9.9f);
        Assert.False(Logged("HAHAHA"));
        Scenes.Run(0.2f);
        Assert.True(Logged("HAHAHA"));
    }
}
