using UnityEngine;
using Xunit;

/// <summary>One short test a job, through the example's scene.</summary>
public class Job_Tests
{
    [Fact]
    public void Start_fades_the_main_menu_in_with_the_stored_icons()
    {
        Play.Start();
        var menu = Menu.instance;
        Assert.True(menu.menu[0].activeSelf);
        Assert.False(menu.hidden[4].activeSelf);
        Assert.Equal("sound_on", menu.sound_rend.sprite.name);
        Assert.False(Game_Manager.instance.background.move);
        Player.Wait(1.2f);
        Assert.False(menu.srFade.enabled);
        Assert.Empty(Engine.errors);
    }
}
