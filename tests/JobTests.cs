// One short test a job (../shared/JOBS.md), driven as a player drives the example.
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void StartUpTypesLoadingShowsBannerAndOpensTheMap()
    {
        using var play = new Play();
        play.Do("wait 2");
        Assert.StartsWith("NOW", Engine.Find("LoadingText").GetComponent<UnityEngine.UI.Text>().text);
        play.Do("wait 4");
        Assert.True(play.Logged("ads: banner shown"));
        Assert.Contains("scene: Main   keys: 3   stage: 1   max: 1   character: 1", play.Show());
    }

    [Fact]
    public void PlayAStageToItsEnd()
    {
        using var play = new Play();
        play.ToMap().ToStage();
        Assert.Contains("  .@.", play.Show());
        for (int i = 0; i < 4; i++) play.Step("ForwardButton");
        play.Do("wait 1");
        string show = play.Show();
        Assert.Contains("panels: ClearPanel", show);
        Assert.Contains("ResultStageText: STAGE 1", show);
    }
}
