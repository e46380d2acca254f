/*
 * Checks that loading a level, whether or not it exists, and then running one frame leaves a
 * SceneManager as the active scene under _Game, with NetworkManager.s_flurryKey set.
 */
using UnityEngine;
using Xunit;

public class StartTests : World
{
    [Theory]
    [InlineData("SceneManager")]
    [InlineData("NoSuchLevel")]
    public void StartCreatesTheLevelsSceneManagerUnderGame(string p_level)
    {
        Application.LoadLevel(p_level);
        Game.GetInstance();
        Player.Frame(1f / 30);

        SceneManager scene = Game.GetInstance().activeScene;
        Assert.Equal(typeof(SceneManager), scene.GetType());
        Assert.Equal("_Game", scene.transform.parent.name);
        Assert.Equal("flurry-key", NetworkManager.s_flurryKey);
    }
}
