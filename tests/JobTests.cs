using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ePages = NavigationManager.ePages;

public class JobTests
{
    [Fact]
    public void StartUpBuildsHeadsThenShowsTheTitleWithMusicAndTheInterstitial()
    {
        using var g = new Game();
        g.Do("wait 1");
        Assert.Equal(4, AvatarSelector.sInst.faces.Length);
        Assert.Equal(ePages.EP_TITLE, g.Page);
        Assert.True(g["NAVBAR"].activeSelf);
        Assert.False(g["ShowHomeConfirm"].activeSelf);
        Assert.True(g.Logged("Sound: MUSIC_MAIN_MENU"));
        Assert.True(g.Logged("CHARTBOOST didCloseInterstitial: Default"));
    }
}
