/*
 * Drives the whole game through the Game helpers and checks the menus, store, skills, crafting,
 * leaderboards and debug panel by the printed `gui` and `show` output and the saved file. Each
 * test starts a fresh player, with either the first-run save or StartSaved's edited save, and then
 * issues taps and waits in order. An object that is not visible gives a null from Shown, and
 * tapping it prints "not on screen". Waits are needed before most taps because menus and the stone
 * only appear after the logo scene has moved on.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using OnePF;
using Xunit;

public class MenuTests
{
    [Fact]
    public void DebugPanelTogglesSignsInAndOutCleansItsTextAndShowsUnpaidPurchases()
    {
        Game.Start();
        // Three seconds lets the sign-in finish, so the panel offers Sign Out; both later panel
        // checks rely on that state.
        Game.Do("wait 3");
        Assert.Contains("[Sign Out]", Game.Do("gui"));
        Game.Do("gui Sign Out");
        string panel = Game.Do("gui");
        Assert.Contains("Google Play Services: Signing out.", panel);
        Assert.Contains("[Authenticate]", panel);
        Game.Do("gui Authenticate");
        panel = Game.Do("gui");
        Assert.Contains("Google Play Services: Successfully authenticated", panel);
        Assert.Contains("[Sign Out]", panel);

        // Cleaning must come before the purchases, so the unpaid messages checked below are the
        // only events left in the text.
        Game.Do("gui Clean Debug Text");
        Assert.DoesNotContain("billingSupportedEvent", Game.Do("gui"));
        Game.Do("gui Purchase Test Item", "gui Purchase real managed Item", "gui Purchase real unmanaged Item", "gui Purchase full_app");
        panel = Game.Do("gui");
        foreach (string sku in new[] { "android.test.purchased", "test_managed", "test_unmanaged", "full_app" })
            Assert.Contains("purchaseFailedEvent: unpaid: " + sku + " was not bought", panel);

        // Hiding the debug info collapses the panel, so that one button is the whole `gui` output.
        Game.Do("gui Show Debug Info");
        Assert.Equal("[Show Debug Info]", Game.Do("gui").Trim());
    }

    [Fact]
    public void BuyingTheUnlockSavesItUnloadsTheAdsGivesGemsAndHidesTheButtonNextTime()
    {
        Game.Start();
        // The flag is set before any tap, and with it the purchase goes through, as the saved
        // fullApp of 1 below shows.
        OpenIAB.testPays = true;
        Game.Do("wait 3");
        Assert.Contains("AdMob banner: destroyed", Game.Do("tap removeAdsBtn", "wait 0.1"));
        Assert.Equal("1", Game.Saved("fullApp"));
        Assert.Equal("30", Game.Saved("gems"));
        Assert.Equal("30", Game.Shown("gemText"));
        Assert.Equal("offset (-40, 0)", Game.Shown("middleTop"));
        Assert.Null(Game.Find("topBanner"));
        Assert.Null(Game.Find("bottomBanner"));
        // 160 seconds is a long wait, and with the unlock bought no interstitial may show up in
        // it.
        Assert.DoesNotContain("interstitial", Game.Do("wait 160"));
        Assert.DoesNotContain("Exception", Game.Do("tap storeBtn", "wait 0.6", "tap restoreBtn", "wait 0.1"));

        Game.Do("quit");
        Game.Start("logo", null);
        Game.Do("wait 3");
        // Find, not Shown, is used here, so the button must not be created at all, not merely be
        // off screen.
        Assert.Null(Game.Find("removeAdsBtn"));
    }

    [Fact]
    public void CraftingSpendsAGemUnlessTheBlacksmithSavesItAndKeepsOnlyAStrongerPickaxe()
    {
        Game.StartSaved();
        Game.Do("wait 0.2", "tap generateBtn", "wait 0.3");
        Assert.Equal("4", Game.Shown("gemText"));
        string pickaxe = Game.Shown("pickaxeText");
        // The craft is random: a better pickaxe must beat the Toy Pickaxe's power of 20, otherwise
        // the old one stays unchanged.
        if (Game.Shown("messageText").Contains("better pickaxe"))
            Assert.True(double.Parse(Regex.Match(pickaxe, @"Power:([\d,]+)").Groups[1].Value.Replace(",", "")) > 20);
        else
            Assert.Equal("Toy Pickaxe | Power:20 | Quality:100%", pickaxe);

        Game.StartSaved("blacksmithEfficiency_Effect=100");
        Game.Do("wait 0.2", "tap generateBtn", "wait 0.3");
        // The first run starts with 5 gems, so 5 after a craft means none was spent, while the
        // case above drops to 4.
        Assert.Equal("5", Game.Shown("gemText"));
        Assert.StartsWith("Blacksmith successfully saved the gems!", Game.Shown("messageText"));
    }

    [Fact]
    public void CraftingPagesNeedGemWasterAndCostMoreGems()
    {
        Game.StartSaved();
        Game.Do("wait 0.2");
        Assert.Contains("not on screen", Game.Do("tap craftUpBtn"));

        // With 14 gems, a craft on page 11 costs 11 and leaves 3, and the next craft on that page
        // then fails.
        Game.StartSaved("gemWaster_Rank=2", "gems=14");
        Game.Do("wait 0.2");
        Assert.Equal("1", Game.Shown("switchTxt"));
        Assert.Equal("- alpha 0.5", Game.Shown("craftDownBtn"));
        Game.Do("tap craftUpBtn", "tap craftUpBtn", "tap craftUpBtn");
        Assert.Equal("11", Game.Shown("switchTxt"));
        Assert.Equal("+ alpha 0.5", Game.Shown("craftUpBtn"));
        Game.Do("tap generateBtn", "wait 0.3");
        Assert.Equal("3", Game.Shown("gemText"));
        Game.Do("tap generateBtn", "wait 0.8");
        // The failed craft keeps the gems and opens the store menu.
        Assert.Equal("Not enough gems", Game.Shown("messageText"));
        Assert.Equal("3", Game.Shown("gemText"));
        Assert.Equal("at (0, -800, 0)", Game.Shown("storeMenu"));
        Game.Do("tap craftDownBtn");
        // One step down from page 11 goes to page 3, not 10.
        Assert.Equal("3", Game.Shown("switchTxt"));
    }

    [Fact]
    public void SkillsShowTheirEffectAndBuyOnlyWhenAffordableAndBelowCap()
    {
        Game.StartSaved("money=3000", "gemWaster_Rank=5");
        Game.Do("wait 0.2", "tap skillsBtn", "wait 0.6", "tap autoClickFaster");
        Assert.Equal("Auto Click Faster", Game.Shown("skillTitleText"));
        Assert.Equal("Increases the frequency of automatic clicks.", Game.Shown("skillDescText"));
        // The effect text reads old->new. After buying, both sides move up one step and the price
        // goes from $100 to $680.
        Assert.Equal("Clicks per Second:1->1.05", Game.Shown("skillEffectText"));
        Assert.Equal("Cost:$100", Game.Shown("skillPriceText"));
        Game.Do("tap skillBuyBtn");
        Assert.Equal("$2,900", Game.Shown("moneyText"));
        Assert.Equal("Clicks per Second:1.05->1.1", Game.Shown("skillEffectText"));
        Assert.Equal("Cost:$680", Game.Shown("skillPriceText"));

        Game.Do("tap idlePower", "tap skillBuyBtn");
        Assert.Equal("Power:2%->4%", Game.Shown("skillEffectText"));
        // $2,900 minus the idlePower price leaves $100, so the gemFinder buy below cannot be
        // afforded. It only dims the button and does not charge.
        Assert.Equal("$100", Game.Shown("moneyText"));

        Game.Do("tap gemFinder", "tap skillBuyBtn");
        Assert.Equal("sprite 0 alpha 0.5", Game.Shown("skillBuyBtn"));
        Assert.Equal("$100", Game.Shown("moneyText"));
        Assert.Null(Game.Shown("skillMaxText"));
        Game.Do("tap gemWaster");
        // gemFinder shows no Max text, but gemWaster at its saved rank of 5 does.
        Assert.Equal("Max", Game.Shown("skillMaxText"));
    }

    [Fact]
    public void SwitchingMenusClosesTheOpenOneAndBackClosesIt()
    {
        Game.StartSaved();
        Game.Do("wait 0.2", "tap skillsBtn", "wait 0.6");
        Assert.Equal("at (0, -800, 0)", Game.Shown("skillMenu"));
        // Each row names the button to tap, the menu that must then be open, and the menu that
        // must have closed.
        foreach (string[] step in new[] { new[] { "helpBtn", "helpMenu", "skillMenu" }, new[] { "storeBtn", "storeMenu", "helpMenu" },
            new[] { "helpBtn", "helpMenu", "storeMenu" }, new[] { "skillsBtn", "skillMenu", "helpMenu" } })
        {
            Game.Do("tap " + step[0], "wait 1.3");
            Assert.Equal("at (0, -800, 0)", Game.Shown(step[1]));
            Assert.Null(Game.Shown(step[2]));
        }
        Game.Do("tap backMenuBtn", "wait 0.6");
        Assert.Null(Game.Shown("skillMenu"));
    }

    [Fact]
    public void LeaderboardsGetTheScoresAndAFailedSignInSaysSo()
    {
        Game.StartSaved("maxMoney=1234", "stonesCounter=7", "levelUnlocked=4");
        Game.Do("wait 0.2");
        // The saved levelUnlocked of 4 is sent as level 5.
        Assert.Contains("Leaderboards: LEADERBOARD_MONEY_ID 1234, LEADERBOARD_STONES_ID 7, LEADERBOARD_LEVEL_ID 5", Game.Do("tap LeaderBtn"));
        Assert.Contains("Achievements:", Game.Do("tap AchievBtn"));

        Game.StartSaved();
        // The flag is set after the start, so only the later LeaderBtn sign-in fails.
        PlayGamesPlatform.signInFails = true;
        Game.Do("wait 0.2", "tap LeaderBtn");
        Assert.Equal("Cannot connect to google play services", Game.Shown("messageText"));
    }

    [Fact]
    public void TipsChangeEveryEightSeconds()
    {
        string[] tips = { "currently automatic mining gets $0 per second", "currently hitting the stone with 20 damage" };
        Game.StartSaved();
        Game.Do("wait 6");
        string first = Game.Shown("messageText");
        Game.Do("wait 8");
        Assert.Contains(first, tips);
        // Six seconds shows a first tip, and eight seconds later the other one of the two must be
        // shown.
        Assert.Contains(Game.Shown("messageText"), tips.Where(t => t != first));
    }

    [Fact]
    public void TheStoreAsksUnpaidPurchasesRestoresAndPaysRewardedVideos()
    {
        Game.StartSaved();
        Game.Do("wait 3", "tap storeBtn", "wait 0.6", "tap removeAdsBtn", "tap restoreBtn", "tap watchVideoBtn", "wait 0.1");
        string panel = Game.Do("gui");
        Assert.Contains("purchaseFailedEvent: unpaid: full_app was not bought", panel);
        // With no purchase paid, the restore still reports the inventory, and the panel holds two
        // such events.
        Assert.Equal(2, Regex.Matches(panel, "queryInventorySucceededEvent").Count);
        // The first-run 5 gems plus one for the rewarded video gives 6, both on screen and in the
        // save.
        Assert.Equal("6", Game.Shown("gemText"));
        Assert.Equal("6", Game.Saved("gems"));

        Game.StartSaved("fullApp=1");
        Assert.Contains("not on screen", Game.Do("wait 3", "tap removeAdsBtn"));
    }

    [Fact]
    public void TheRemoveAdsButtonSlidesOutEvery155Seconds()
    {
        Game.StartSaved();
        Game.Do("wait 16.5");
        Assert.Equal("at (240, -500, 0)", Game.Shown("removeAdsBtn"));
        Game.Do("wait 5");
        Assert.Null(Game.Shown("removeAdsBtn"));
        Game.Do("wait 147");
        Assert.Null(Game.Shown("removeAdsBtn"));
        Game.Do("wait 3");
        // The button is out at 16.5 seconds and gone 5 seconds later. It is still gone at 168.5
        // and back at 171.5, which is 16.5 plus 155.
        Assert.Equal("at (240, -500, 0)", Game.Shown("removeAdsBtn"));
    }
}
