using UnityEngine;
using Xunit;

public class TitleTests : EngineTest
{
    [Fact]
    public void TitleSceneRunsTheCharacterInAfterItsWaitThenJumpsToItsPlace()
    {
        EngineLoop.LoadScene("TitleAnimationController");
        Wait(0.1f);
        Transform character = GameObject.Find("TitleAnimationController").GetComponent<TitleAnimationController>().characterObj.transform;
        Assert.Equal(-25f, character.localPosition.x, 3);
        Assert.Equal(3.26f, character.localScale.x, 3);

        Wait(2.2f);
        Assert.Equal(-25f, character.localPosition.x, 3);

        Wait(0.3f);
        Assert.InRange(character.localPosition.x, -24.9f, -8.46f);

        Wait(2f);
        Assert.InRange(character.localPosition.x, -0.46f, 0.46f);
        Assert.InRange(character.localScale.x, 0.93f, 1.03f);
        Assert.Empty(EngineLoop.exceptions);
    }
}
