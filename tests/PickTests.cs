using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class CupTests : GameRun
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheCupsSwapAndTheButtonUnderTheOtherSkullWins(bool right)
    {
        var mexico = new Texture2D(64, 64);
        var prompt = new List<GameObject>();
        CupGameManager cups = Scenes.Make<CupGameManager>("Cups", c =>
        {
            c.mexico = mexico;
            for (int i = 0; i < 3; i++)
            {
                c.skull_list.Add(Renderer("Skull " + i, i * 5 - 5, -2).gameObject);
                c.skull_list[i].GetComponent<SpriteRenderer>().sprite = Scenes.Blank("Skull");
                c.cup_list.Add(Scenes.Make<DescendCoroutine>("Cup " + i, d => d.transform.position = new Vector3(i * 5 - 5, 3)).gameObject);
                SpriteRenderer ui = Renderer("Prompt " + i);
                ui.color = new Color(1, 1, 1, 0);
                prompt.Add(ui.gameObject);
            }
            c.UI = prompt;
        });
        Scenes.Frame();
        GameObject winner = cups.skull_list.Single(s => s.GetComponent<SpriteRenderer>().sprite.texture == mexico);
        Scenes.Run(0.55f);
        Assert.All(cups.cup_list, c => Assert.Equal(-2, c.transform.position.y, 3));
        Scenes.Run(1.6f);
        Assert.Equal(new[] { -5f, 0, 5 }, cups.skull_list.Select(s => s.transform.position.x).OrderBy(x => x));
        Assert.Equal(new[] { -5f, 0, 5 }, cups.cup_list.Select(c => c.transform.position.x).OrderBy(x => x));
        Scenes.Run(0.4f);
        Assert.All(prompt, p => Assert.True(p.GetComponent<SpriteRenderer>().color.a >= 1));

        var buttons = new Dictionary<float, KeyCode> { [-5] = KeyCode.Joystick1Button2, [0] = KeyCode.Joystick1Button0, [5] = KeyCode.Joystick1Button1 };
        float x = winner.transform.position.x;
        Press(buttons[right ? x : buttons.Keys.First(k => k != x)]);
        Assert.True(Logged(right ? "Win" : "Lose"));
        Assert.False(Logged(right ? "Lose" : "Win"));
        Assert.All(prompt, p => Assert.Equal(0, p.GetComponent<SpriteRenderer>().color.a));
        Scenes.Run(0.4f);
        Assert.All(cups.cup_list, c => Assert.Equal(3, c.transform.position.y, 3));
    }
}

public class BeerTests : GameRun
{
    PourManager pour;
    float goal;

    void Build()
    {
        Play(() =>
        {
            GameObject beer = Host.Prefab("Beer");
            beer.tag = "Beer";
            beer.AddComponent<Rigidbody2D>();
            GameObject level = new GameObject("Level") { tag = "Beer_Level" };
            level.transform.localScale = new Vector3(1, 0.4f, 1);
            Scenes.Make<ObjectSpawner>("Tap", s => s.objectPrefab = beer);
            pour = Scenes.Make<PourManager>("Pour", p =>
            {
                p.timer_tmpo = Scenes.Text("Timer");
                p.win_lose_tmpo = Scenes.Text("Result");
            });
        });
        goal = GameObject.FindGameObjectWithTag("Beer_Level").transform.position.y;
    }

    /// <summary>Holds the tap, then rests the beers it poured at a height, as the glass would hold them.</summary>
    int Pour(float seconds, float height)
    {
        Input.SetKey(KeyCode.Joystick1Button0, true);
        Scenes.Run(seconds);
        Input.SetKey(KeyCode.Joystick1Button0, false);
        GameObject[] beers = GameObject.FindGameObjectsWithTag("Beer");
        foreach (GameObject beer in beers)
        {
            beer.transform.position = new Vector3(0, height);
            beer.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            beer.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        return beers.Length;
    }

    [Fact]
    public void BeerInTheGoalTwiceWins()
    {
        Build();
        Assert.InRange(goal, -2, 1);
        Assert.Equal("3", pour.timer_tmpo.text);
        Assert.Equal(2, Pour(1.1f, goal + 0.2f));
        Scenes.Run(0.1f);
        Assert.False(Logged("HAHAHA"));
        Scenes.Run(1);
        Assert.Equal("Win", pour.win_lose_tmpo.text);
        Assert.True(Logged("HAHAHA"));
    }

    [Fact]
    public void BeerAboveTheGoalTwiceLoses()
    {
        Build();
        Pour(0.6f, goal + 0.3f);
        Scenes.Run(1.5f);
        Assert.Equal("Lose", pour.win_lose_tmpo.text);
        Assert.True(Logged("AWWWWW"));
    }

    [Fact]
    public void TheCountdownsEndSucceeds()
    {
        Build();
        Pour(0.6f, goal - 0.3f);
        Scenes.Run(3);
        Assert.Equal("0", pour.timer_tmpo.text);
        Assert.Equal("Lose", pour.win_lose_tmpo.text);
        Assert.False(Logged("AWWWWW"));
        Assert.True(Logged("HAHAHA"));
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
        placeholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", shown.text);
        placeholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", shown.text);
    }
}
