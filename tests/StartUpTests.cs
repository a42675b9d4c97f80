/*
 * Drives the start-up scene through the Game harness with text commands ("wait", "tap", "key"),
 * then checks ad state, shown text, object presence and logo stone motion. Each test calls
 * Game.Start first, sometimes with arguments. Later steps read results from the log strings
 * Game.Do returns and from Game.Shown and Game.Find.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void StartUpWithAdsShowsBannerAndAnInterstitialEvery150Seconds()
    {
        Game.Start();
        Game.Do("wait 1");
        Assert.True(adManager.use.startingTimeNtp > 0);
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        // On a default start fullApp reads Failed, so the ad path runs.
        Assert.Equal(adManager.adStatus.Failed, adManager.use.fullApp);
        string panel = Game.Do("gui");
        Assert.Contains("AdMob HandleAdmobAdFirstLoaded", panel);
        Assert.Contains("ChartBoost: CBdidCacheInterstitialEvent", panel);
        Assert.Equal("Poo", Game.Shown("stoneNameText"));
        Assert.Null(Game.Find("logoCamera"));
        // The logo is still mid-animation here: the pattern accepts a scale of 0.3 through 0.6
        // after one second.
        Assert.Matches(@"scale 0\.[3-6]", Game.Shown("logoSprite"));

        string log = Game.Do("wait 1.5");
        Assert.Contains("AdMob banner: shown", log);
        Assert.Contains("Chartboost interstitial: shown", log);
        Assert.Null(Game.Find("logoSprite"));
        Assert.NotNull(Game.Find("topBanner"));
        Assert.Null(Game.Find("bottomBanner"));

        // With 2.5 seconds already gone, the 149-second wait must log no interstitial and the next
        // second must log the following one, which pins the 150-second interval.
        Assert.DoesNotContain("interstitial", Game.Do("wait 149"));
        Assert.Contains("Chartboost interstitial: shown", Game.Do("wait 1"));
    }

    [Fact]
    public void StartUpWithTheUnlockOwnedAsksNoAds()
    {
        // The "fullApp=1" argument starts with the unlock owned, so neither ad network may appear
        // in the log or the gui panel.
        Game.Start("logo", "fullApp=1");
        string log = Game.Do("wait 3");
        Assert.DoesNotContain("AdMob", log + Game.Do("gui"));
        Assert.DoesNotContain("Chartboost", log);
        Assert.Equal("Poo", Game.Shown("stoneNameText"));
        // The fixed corner offsets check the layout used when no banner is shown.
        Assert.Equal("offset (-40, 0)", Game.Shown("middleTop"));
        Assert.Equal("offset (15, -20)", Game.Shown("topLeft"));
        Assert.Equal("offset (-45, -65)", Game.Shown("topRight"));
        Assert.Null(Game.Find("topBanner"));
        Assert.Null(Game.Find("bottomBanner"));
    }

    [Fact]
    public void TapToStartBlinksThenLoadsMainAndDropsTheLogo()
    {
        Game.Start("tap");
        Game.Do("wait 0.6");
        // The blink hides the text at 0.6 seconds and shows it again at 1.1 seconds.
        Assert.Equal("(hidden)", Game.Shown("tapToStartTxt"));
        Game.Do("wait 0.5");
        Assert.Equal("Tap to start", Game.Shown("tapToStartTxt"));

        Game.Do("tap logoSprite", "tap logoSprite", "wait 0.4");
        Assert.Equal("Poo", Game.Shown("stoneNameText"));
        // Tapping twice must still leave exactly one stoneNameText.
        Assert.Equal(1, Engine.Objects.Count(o => o.name == "stoneNameText"));
        Assert.Null(Game.Find("tapToStartTxt"));
        Assert.Matches(@"scale 0\.[3-6]", Game.Shown("logoSprite"));
        Game.Do("wait 1.5");
        Assert.Null(Game.Find("logoSprite"));
        Assert.Null(Game.Find("logo"));
    }

    [Fact]
    public void LogoStonesFallRestartAndExplode()
    {
        Game.Start();
        GameObject[] stones = Enumerable.Range(1, 3).Select(i => Game.Find("logoStone" + i)).ToArray();
        bool restarted = false;
        // Eighty steps of 0.1 seconds give eight seconds. A rise of more than 500 units between
        // steps counts as a restart, and no stone may drop to -60 or below.
        for (int i = 0; i < 80; i++)
        {
            float[] before = stones.Select(s => s.transform.position.y).ToArray();
            Game.Do("wait 0.1");
            restarted |= stones.Where((s, n) => s.transform.position.y > before[n] + 500).Any();
            Assert.All(stones, s => Assert.True(s.transform.position.y > -60));
        }
        Assert.True(restarted);

        // Key A must lift every stone above 960 within 0.1 seconds.
        Game.Do("key A", "wait 0.1");
        Assert.All(stones, s => Assert.True(s.transform.position.y > 960));

        Assert.Contains("exploding", Game.Do("key E"));
        Assert.NotNull(Game.Find("logoStone1 part 2"));
        string parts = Game.Do("key D");
        Assert.Contains("children info", parts);
        Assert.Contains("logoStone3 part 2", parts);
    }
}
