/*
 * Tests three games: the cup shuffle, the beer pour and a dropdown sample. CupTests places three
 * skulls at x -5, 0 and 5 with cups above them and finds the one skull whose sprite uses the
 * mexico texture. After the cups drop, shuffle and show their prompts, the test presses the button
 * mapped to a slot position. BeerTests sizes each beer from the measured level mark, holds the tap
 * for set times, and checks the result against the number of beers poured. The dropdown test
 * checks the message shown for an unset and a set placeholder dropdown.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class CupTests : GameRun
{
    static CupGameManager Build()
    {
        return Scenes.Make<CupGameManager>("Cups", c =>
        {
            c.mexico = new Texture2D(64, 64);
            for (int i = 0; i < 3; i++)
            {
                // Skulls stand at y -2 and cups at y 3, one of each per slot at x -5, 0 and 5.
                c.skull_list.Add(Renderer("Skull " + i, i * 5 - 5, -2).gameObject);
                c.skull_list[i].GetComponent<SpriteRenderer>().sprite = Scenes.Blank("Skull");
                c.cup_list.Add(Scenes.Make<DescendCoroutine>("Cup " + i, d => d.transform.position = new Vector3(i * 5 - 5, 3)).gameObject);
                SpriteRenderer ui = Renderer("Prompt " + i);
                // The prompts start transparent and are expected to become fully opaque once the
                // shuffle ends.
                ui.color = new Color(1, 1, 1, 0);
                c.UI.Add(ui.gameObject);
            }
        });
    }

    static int Winner(CupGameManager cups)
    {
        // Single throws unless exactly one skull's sprite uses the mexico texture, so this also
        // checks that only one winner is chosen.
        return cups.skull_list.IndexOf(cups.skull_list.Single(s => s.GetComponent<SpriteRenderer>().sprite.texture == cups.mexico));
    }

    [Fact]
    public void AnyOfTheThreeSkullsCanGetTheOtherTexture()
    {
        var winners = new HashSet<int>();
        // Over 20 fixed seeds, every index from 0 to 2 must be picked at least once. The frame
        // after building is when the manager makes its pick.
        for (int seed = 0; seed < 20; seed++)
        {
            Random.InitState(seed);
            CupGameManager cups = Build();
            Scenes.Frame();
            winners.Add(Winner(cups));
        }
        Assert.Equal(new[] { 0, 1, 2 }, winners.OrderBy(w => w));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheCupsSwapAndTheButtonUnderTheOtherSkullWins(bool right)
    {
        CupGameManager cups = Build();
        List<GameObject> prompt = cups.UI;
        Scenes.Frame();
        GameObject winner = cups.skull_list[Winner(cups)];
        // By 0.55 seconds the cups are down at y -2 over the skulls. After 1.6 seconds more,
        // skulls and cups may have swapped places but still fill exactly the three slots.
        Scenes.Run(0.55f);
        Assert.All(cups.cup_list, c => Assert.Equal(-2, c.transform.position.y, 3));
        Scenes.Run(1.6f);
        Assert.Equal(new[] { -5f, 0, 5 }, cups.skull_list.Select(s => s.transform.position.x).OrderBy(x => x));
        Assert.Equal(new[] { -5f, 0, 5 }, cups.cup_list.Select(c => c.transform.position.x).OrderBy(x => x));
        Scenes.Run(0.4f);
        Assert.All(prompt, p => Assert.True(p.GetComponent<SpriteRenderer>().color.a >= 1));

        // The left slot uses button 2, the middle button 0 and the right button 1.
        var buttons = new Dictionary<float, KeyCode> { [-5] = KeyCode.Joystick1Button2, [0] = KeyCode.Joystick1Button0, [5] = KeyCode.Joystick1Button1 };
        float x = winner.transform.position.x;
        // A wrong press uses the first slot whose x differs from the winner's.
        Press(buttons[right ? x : buttons.Keys.First(k => k != x)]);
        Assert.True(Logged(right ? "Win" : "Lose"));
        Assert.False(Logged(right ? "Lose" : "Win"));
        // The prompts hide at once on a press, and the cups rise back to y 3 within 0.4 seconds.
        Assert.All(prompt, p => Assert.Equal(0, p.GetComponent<SpriteRenderer>().color.a));
        Scenes.Run(0.4f);
        Assert.All(cups.cup_list, c => Assert.Equal(3, c.transform.position.y, 3));
    }
}

public class BeerTests : GameRun
{
    PourManager pour;
    float goal;

    /// <summary>
    /// Loads a glass, its bottom's top at y -2, under the tap, with beers two of which fill it to the
    /// goal. The player may pour while the game's name shows.
    /// </summary>
    void Build()
    {
        GameObject beer = null;
        Play(() =>
        {
            beer = Host.Prefab("Beer");
            beer.tag = "Beer";
            beer.AddComponent<Rigidbody2D>();
            beer.AddComponent<BoxCollider2D>();
            GameObject glass = new GameObject("Glass");
            // The glass is centred at -2.5 with a height of 1, so its top is at -2, which is the
            // base that the goal height is measured from.
            glass.transform.position = new Vector3(0, -2.5f);
            glass.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
            GameObject level = new GameObject("Level") { tag = "Beer_Level" };
            level.transform.localScale = new Vector3(1, 0.4f, 1);
            Scenes.Make<ObjectSpawner>("Tap", s => s.objectPrefab = beer);
            pour = Scenes.Make<PourManager>("Pour", p =>
            {
                p.timer_tmpo = Scenes.Text("Timer");
                p.win_lose_tmpo = Scenes.Text("Result");
            });
        }, 0.1f);
        // The goal is read after Play's 0.1 seconds have passed, and must lie in -2..1 for the
        // beer size below to be positive.
        goal = GameObject.FindGameObjectWithTag("Beer_Level").transform.position.y;
        Assert.InRange(goal, -2, 1);
        // For example, a goal of 0 makes each beer (0 + 2) / 1.5, about 1.33 units tall.
        beer.GetComponent<BoxCollider2D>().size = new Vector2(1, (goal + 2) / 1.5f);
    }

    /// <summary>Holds the tap for seconds and returns how many beers it poured.</summary>
    static int Pour(float seconds)
    {
        // The button is held down rather than pressed, so the tap spawns beers for the whole
        // duration.
        Input.SetKey(KeyCode.Joystick1Button0, true);
        Scenes.Run(seconds);
        Input.SetKey(KeyCode.Joystick1Button0, false);
        return GameObject.FindGameObjectsWithTag("Beer").Length;
    }

    [Fact]
    public void BeerInTheGoalTwiceWins()
    {
        Build();
        // Holding for 1.1 seconds pours two beers. The win is logged between 2.3 and 3.3 seconds
        // later, when the timer shows "1".
        Assert.Equal(2, Pour(1.1f));
        Scenes.Run(2.3f);
        Assert.False(Logged("HAHAHA"));
        Scenes.Run(1);
        Assert.Equal("Win", pour.win_lose_tmpo.text);
        Assert.Equal("1", pour.timer_tmpo.text);
        Assert.True(Logged("HAHAHA"));
    }

    [Fact]
    public void BeerAboveTheGoalTwiceLoses()
    {
        Build();
        // Holding for 1.6 seconds pours three beers, and the result reads "Lose" 2.8 seconds
        // later.
        Assert.Equal(3, Pour(1.6f));
        Scenes.Run(2.8f);
        Assert.Equal("Lose", pour.win_lose_tmpo.text);
        Assert.True(Logged("AWWWWW"));
    }

    [Fact]
    public void TheCountdownsEndBelowTheGoalLoses()
    {
        Build();
        // A single beer never reaches the goal, so the countdown runs down to "0" and the game
        // loses.
        Assert.Equal(1, Pour(0.6f));
        Scenes.Run(5);
        Assert.Equal("0", pour.timer_tmpo.text);
        Assert.Equal("Lose", pour.win_lose_tmpo.text);
        Assert.False(Logged("HAHAHA"));
        Assert.True(Logged("AWWWWW"));
    }
}

public class DropdownSampleTests : GameRun
{
    [Fact]
    public void TheButtonShowsBothValuesOrAsksForASelection()
    {
        TMP_Dropdown plain = new GameObject("Plain").AddComponent<TMP_Dropdown>();
        TMP_Dropdown placeholder = new GameObject("Placeholder").AddComponent<TMP_Dropdown>();
        TextMeshProUGUI shown = Scenes.Text("Text");
        DropdownSample sample = Scenes.Make<DropdownSample>("Sample", d => d.Set("text", shown)
            .Set("dropdownWithoutPlaceholder", plain).Set("dropdownWithPlaceholder", placeholder));
        plain.value = 2;
        // A value of -1 on the placeholder dropdown means nothing is selected, which produces the
        // error message; once it is set, both values are shown as "2 - 1".
        placeholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", shown.text);
        placeholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", shown.text);
    }
}
