/*
 * Digs a grave with the space key: presses alternate the two shovel sprites, the grave sprite
 * steps from the undug one down to index 0 with change and Won logged, and a grave left alone for
 * its 5 second timer logs Loser.
 */
using UnityEngine;
using Xunit;

public class GraveTests : GameRun
{
    static ButtonMash Make()
    {
        return Scenes.Make<ButtonMash>("Grave", m =>
        {
            m.shovels = Sprites("Shovel", 2);
            m.graves = Sprites("Grave", 3);
            m.shovelRenderer = Renderer("Shovel");
            m.graveRenderer = Renderer("Grave");
            m.amountOfPresses = 10;
            m.timer = 5;
        });
    }

    [Fact]
    public void SpaceDigsTheGraveInTwoStepsAndTheTimerLosesAnUndugGrave()
    {
        ButtonMash mash = Make();
        Scenes.Frame();
        Assert.Same(mash.graves[2], mash.graveRenderer.sprite);

        Press(KeyCode.Space);
        Assert.Same(mash.shovels[0], mash.shovelRenderer.sprite);
        Press(KeyCode.Space);
        Assert.Same(mash.shovels[1], mash.shovelRenderer.sprite);
        // Five presses in all reach the middle grave sprite; nine reach the dug one.
        for (int i = 2; i < 5; i++)
            Press(KeyCode.Space);
        Assert.Same(mash.graves[1], mash.graveRenderer.sprite);
        Assert.True(Logged("change"));
        for (int i = 5; i < 9; i++)
            Press(KeyCode.Space);
        Assert.Same(mash.graves[0], mash.graveRenderer.sprite);
        Assert.True(Logged("Won"));
        Scenes.Run(5);
        Assert.False(Logged("Loser"));

        Make();
        Scenes.Run(5);
        Assert.True(Logged("Loser"));
    }
}
