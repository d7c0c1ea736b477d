using UnityEngine;
using Xunit;

public class SmokeTests : SceneTest
{
    [Theory]
    [InlineData("world")]
    [InlineData("ui")]
    [InlineData("store")]
    [InlineData("stars")]
    public void SceneStartsAndRunsWithoutException(string _scene)
    {
        Load(_scene);
        Run("wait 40");
        Assert.Empty(Host.Exceptions);
    }
}
