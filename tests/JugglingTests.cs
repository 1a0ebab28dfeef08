/*
 * Drives the juggling game with keys and joystick buttons. Each right button in the order turns
 * the juggler faster, a wrong one logs Lose and loses the gained speed, twist1 reverses the order
 * and the turning direction, and twist2 takes the fire-textured ball out of the order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JugglingTests : GameRun
{
    JugglingGameManager juggler;
    NoRotation upright;
    readonly Texture2D fire = new Texture2D(64, 64);

    // The buttons of balls 0 to 3: Y (up), B (right), A (down), X (left).
    static readonly KeyCode[] keys = { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow };

    void Build(bool twist1 = false, bool twist2 = false)
    {
        juggler = Scenes.Make<JugglingGameManager>("Juggler", j =>
        {
            j.twist1 = twist1;
            j.twist2 = twist2;
            j.fire = fire;
            j.order = Scenes.Text("Order");
            for (int i = 0; i < 4; i++)
            {
                SpriteRenderer ball = Renderer("Ball " + i);
                ball.sprite = Scenes.Blank("Ball " + i);
                j.balls_list.Add(ball.gameObject);
            }
            j.buttonA = Sprites("A", 2);
            j.buttonB = Sprites("B", 2);
            j.buttonX = Sprites("X", 2);
            j.buttonY = Sprites("Y", 2);
            j.buttonARenderer = Renderer("A");
            j.buttonBRenderer = Renderer("B");
            j.buttonXRenderer = Renderer("X");
            j.buttonYRenderer = Renderer("Y");
        });
        // The NoRotation hat is parented to the juggler so its angle can be checked to stay at 0
        // while the juggler turns.
        upright = Scenes.Make<NoRotation>("Hat", n => n.transform.SetParent(juggler.transform));
        Scenes.Frame();
    }

    [Fact]
    public void RightButtonsTurnAndSpeedUpAndAWrongOneResetsTheSpeed()
    {
        Build();
        Assert.Equal("Rigth", juggler.order.text);
        Assert.Same(juggler.buttonY[0], juggler.buttonYRenderer.sprite);

        Press(KeyCode.UpArrow);
        Assert.True(Logged("OK"));
        // Angles are the turn steps summed and scaled by -10/60: one correct press gives -10 * 100
        // / 60, about -16.67 degrees, and the next step is 130, 30 more.
        Assert.Equal(-10 * 100 / 60f, Angle(juggler.transform), 3);
        Assert.Same(juggler.buttonY[1], juggler.buttonYRenderer.sprite);
        Assert.Same(juggler.buttonB[0], juggler.buttonBRenderer.sprite);
        Assert.Equal(0, Angle(upright.transform), 3);

        Press(KeyCode.Joystick1Button1);
        Assert.Equal(-10 * (100 + 130) / 60f, Angle(juggler.transform), 3);

        Press(KeyCode.UpArrow);
        Assert.True(Logged("Lose"));
        Press(KeyCode.DownArrow);
        // After the wrong press the steps add only 5 more, so the speed built up by the correct
        // presses is gone.
        Assert.Equal(-10 * (100 + 130 + 5) / 60f, Angle(juggler.transform), 3);
        Assert.Same(juggler.buttonX[0], juggler.buttonXRenderer.sprite);
    }

    [Fact]
    public void Twist1ReversesTheOrderAfterY()
    {
        Build(twist1: true);
        Assert.Equal("Left", juggler.order.text);
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.UpArrow })
            Press(key);
        Assert.False(Logged("Lose"));
        // Under twist1 the turn is positive: five correct presses step 100, 130, 160, 190 and 220,
        // 800 in all, giving about 133.33 degrees.
        Assert.Equal(10 * (100 + 130 + 160 + 190 + 220) / 60f, Angle(juggler.transform), 2);
    }

    [Fact]
    public void Twist2TakesTheFireBallOutOfTheOrder()
    {
        Build(twist2: true);
        int fireBall = juggler.balls_list.FindIndex(b => b.GetComponent<SpriteRenderer>().sprite.texture == fire);
        // The fire ball must be one of balls 0 to 2, never ball 3.
        Assert.InRange(fireBall, 0, 2);
        foreach (int ball in Enumerable.Range(0, 4).Where(b => b != fireBall))
            Press(keys[ball]);
        Assert.False(Logged("Lose"));
        Press(keys[fireBall]);
        Assert.True(Logged("Lose"));
    }
}
