/*
 * Checks mining, stone levels, money display and the save and load cycle through the same Game
 * helpers. Tests start from an edited first-run save with the stone, level and skill keys they
 * need, then read Hp, names and amounts from the `show` lines. Values are checked as the game
 * prints them, with commas and suffixes. Restarts with null prefs reuse the file the game last
 * wrote.
 */
using UnityEngine;
using Xunit;

public class MiningTests
{
    [Fact]
    public void TappingTheStoneHitsShakesAndAKillPaysAndUnlocksTheNext()
    {
        Game.StartSaved();
        Game.Do("wait 0.2", "tap stoneSprite", "wait 0.1");
        // The first-run pickaxe does 20 damage, so a 100 Hp stone falls to 80 and the bar to 0.8.
        // The shake moves the sprite, and it is back at x 0 after half a second.
        Assert.Equal("Hp: 80", Game.Shown("stoneHpText"));
        Assert.Equal("progress 0.8", Game.Shown("progressBar"));
        Assert.NotEqual(0f, Game.Find("stoneSprite").transform.localPosition.x);
        Game.Do("wait 0.5");
        Assert.Equal(0f, Game.Find("stoneSprite").transform.localPosition.x);
        Assert.Null(Game.Shown("arrowRight"));

        // Four more hits of 20 make five, which kills the stone. It pays $2, returns to 100 Hp,
        // may drop a gem, and unlocks the next stone.
        Game.Do("tap stoneSprite", "tap stoneSprite", "tap stoneSprite", "tap stoneSprite");
        Assert.Equal("$2", Game.Shown("moneyText"));
        Assert.Equal("Hp: 100", Game.Shown("stoneHpText"));
        Assert.Contains(Game.Shown("gemText"), new[] { "5", "6" });
        Assert.NotNull(Game.Shown("arrowRight"));
        Assert.Contains("ACHIEVEMENT_ID_1 1, ACHIEVEMENT_ID_2 1", Game.Do("tap AchievBtn"));
        Game.Do("quit");
        // The kill count reaches the file only through the save on quit.
        Assert.Equal("1", Game.Saved("stonesCounter"));
    }

    [Fact]
    public void HitsLoseTheDefenceAndOneWeakerThanDefenceNeverHeals()
    {
        Game.StartSaved("currentStone=1", "levelUnlocked=1");
        Game.Do("wait 0.2", "tap stoneSprite");
        Assert.Equal("Hp: 383", Game.Shown("stoneHpText"));

        Game.StartSaved("currentStone=3", "levelUnlocked=3");
        Game.Do("wait 1.2", "tap stoneSprite");
        // This case waits 1.2 seconds, where the others wait 0.2, before the tap.
        Assert.Equal("Hp: 1,400", Game.Shown("stoneHpText"));
    }

    [Fact]
    public void AutoMiningHitsAtTheSkillsRateAndPower()
    {
        Game.StartSaved("currentStone=1", "levelUnlocked=1", "autoClickFaster_Effect=1500", "autoClickPower_Effect=100");
        Game.Do("wait 1.3");
        Assert.Equal("Hp: 366", Game.Shown("stoneHpText"));
        Game.Do("wait 0.5");
        // 366 minus 349 is 17 Hp lost in half a second of automatic hits.
        Assert.Equal("Hp: 349", Game.Shown("stoneHpText"));
    }

    [Fact]
    public void ArrowsShowWhereAllowedAndHellstonesGrowPastTheTable()
    {
        Game.StartSaved();
        Game.Do("wait 0.2");
        Assert.Contains("not on screen", Game.Do("tap arrowLeft"));
        Assert.Null(Game.Shown("arrowRight"));

        Game.StartSaved("currentStone=50", "levelUnlocked=51");
        Game.Do("wait 0.2", "tap arrowRight");
        // Stone index 51 is Hellstone Lv. 2, so the level is the index minus 49. Lv. 1 has
        // 3,200.00b Hp and each level multiplies it by 1.2, giving 3,840.00b.
        Assert.Equal("Hellstone Lv. 2", Game.Shown("stoneNameText"));
        Assert.Equal("Hp: 3,840.00b", Game.Shown("stoneHpText"));
        Assert.Equal("$1,020,000.00b", Game.Shown("stoneValueText"));
        Assert.Equal("Defence: 10.50b", Game.Shown("defenceText"));
        // No right arrow shows once the current stone reaches levelUnlocked.
        Assert.Null(Game.Shown("arrowRight"));
        Game.Do("tap arrowLeft");
        Assert.Equal("Hellstone Lv. 1", Game.Shown("stoneNameText"));
        Assert.Equal("Hp: 3,200.00b", Game.Shown("stoneHpText"));

        Game.StartSaved("currentStone=64", "levelUnlocked=66");
        Game.Do("wait 0.2");
        Assert.Equal("Hp: 41,085.39b", Game.Shown("stoneHpText"));
        Game.Do("tap arrowLeft");
        Assert.Equal("Hellstone Lv. 14", Game.Shown("stoneNameText"));
        Game.Do("tap arrowRight", "tap arrowRight");
        Assert.Equal("Hellstone Lv. 16", Game.Shown("stoneNameText"));
        // 41,085.39b times 1.2 is 49,302.46b for Lv. 16, so the growth continues past the stone
        // table.
        Assert.Equal("Hp: 49,302.46b", Game.Shown("stoneHpText"));
        Assert.Equal("$267,991,060.91b", Game.Shown("stoneValueText"));
        Assert.Equal("Defence: 2,452.20b", Game.Shown("defenceText"));
    }

    [Fact]
    public void TheGameSavesEveryMinuteOnPauseAndOnQuitAndLoadsIt()
    {
        Game.StartSaved("currentStone=52", "levelUnlocked=53");
        Game.Do("wait 0.2");
        Assert.Equal("Hellstone Lv. 3", Game.Shown("stoneNameText"));
        Game.Do("tap arrowLeft");
        Assert.Equal("Hellstone Lv. 2", Game.Shown("stoneNameText"));
        Game.Do("wait 60");
        // The one-minute save writes index 51, not the 52 the game loaded.
        Assert.Equal(51, PlayerPrefs.GetInt("currentStone"));
        Game.Do("tap arrowLeft", "pause");
        Assert.Equal(50, PlayerPrefs.GetInt("currentStone"));
        Assert.True(PlayerPrefs.HasKey("lastTime"));
        Game.Do("resume", "tap arrowRight", "quit");
        Assert.Equal("51", Game.Saved("currentStone"));

        Game.Start("logo", null);
        Game.Do("wait 0.2");
        Assert.Equal("Hellstone Lv. 2", Game.Shown("stoneNameText"));
        // After the restart, Lv. 2 and its Hp come from the index saved on quit.
        Assert.Equal("Hp: 3,840.00b", Game.Shown("stoneHpText"));
    }

    [Fact]
    public void GoldIsPaidForTheSecondsClosedByTheTimeServer()
    {
        Game.StartSaved("pickaxePower=200", "lastTime=" + (NetworkTime.GetNetworkTime() - 100));
        Game.Do("wait 1");
        // 100 seconds closed pays $200. The pattern also accepts $202, in case a start-up second
        // is counted.
        Assert.Matches(@"^You made \$20[02] while you were gone$", Game.Shown("messageText"));
    }

    [Fact]
    public void GoldIsPaidForTheSecondsPaused()
    {
        Game.StartSaved("pickaxePower=100");
        Game.Do("wait 1", "pause", "wait 30.5", "resume", "wait 0.1");
        // 30.5 seconds of pause, with a power of 100, pays $60.
        Assert.Equal("You made $60 while you were gone", Game.Shown("messageText"));
    }

    [Fact]
    public void EscapeSavesWithTheQuitTimeAndEndsThePlayer()
    {
        Game.StartSaved("money=77");
        Game.Do("wait 0.2", "key Escape");
        Assert.True(Engine.ended);
        Assert.Equal("77", Game.Saved("money"));
        Assert.True(long.Parse(Game.Saved("lastTime")) > 0);
    }

    [Fact]
    public void AmountsShowWithCommasAndSuffixes()
    {
        // Below 11 digits amounts get commas. Longer ones keep two decimals, cut off rather than
        // rounded, since 12.345… shows as 12.34.
        string[,] shown = { { "999", "$999" }, { "1234567890", "$1,234,567,890" }, { "12345678901", "$12.34b" },
            { "12345678901234567890", "$12.34qt" }, { "12345678901234567890123456789", "$12.34o" } };
        for (int i = 0; i < shown.GetLength(0); i++)
        {
            Game.StartSaved("money=" + shown[i, 0]);
            Game.Do("wait 0.1");
            Assert.Equal(shown[i, 1], Game.Shown("moneyText"));
        }
    }

    [Fact]
    public void AFirstRunSavesDefaultsAndShowsHelpForFiveSecondsALaterStartLoads()
    {
        Game.Start();
        Game.Do("wait 1");
        Assert.True(PlayerPrefs.HasKey("hadBirth"));
        Assert.Equal("at (0, -800, 0)", Game.Shown("helpMenu"));
        Game.Do("wait 5");
        Assert.Null(Game.Shown("helpMenu"));

        Game.Do("tap stoneSprite", "quit");
        Game.Start("logo", null);
        Game.Do("wait 1");
        // The help menu only opens on the first run, and the stone's Hp of 80 is not kept, so the
        // restart shows 100.
        Assert.Null(Game.Shown("helpMenu"));
        Assert.Equal("Hp: 100", Game.Shown("stoneHpText"));
    }
}
