using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartLoadsMainMenuAndItsScriptsRun()
    {
        World.New();
        World.Run("scene MainMenu", "frames 70");
        Camera back = World.Get<Camera>("BackCam");
        Assert.Equal(-2, back.depth);
        Assert.Equal(0, back.cullingMask);
        Assert.False(CloudTransaction.Instance.isCloudsVisible);
        Assert.True(World.Find("LeftTopCloud").transform.localPosition.x < -CloudTransaction.Instance.transform.position.x - 6);
        World.NoErrors();
    }
}
