// The game's scenes, built in code as their scene files would hold them: objects named as the
// scripts expect, public fields wired, every tappable object at a spot of its own.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>Where the scene put each object, so that `show` can tell which have moved.</summary>
    public static readonly Dictionary<GameObject, Vector3> home = new Dictionary<GameObject, Vector3>();
    static int column;

    public static void Register()
    {
        Engine.RegisterScene("logo", LogoScene);
        Engine.RegisterScene("tap", TapScene);
        Engine.RegisterScene("main", MainScene);
    }

    /// <summary>A new object; without a spot given it gets the next free column of the main screen.</summary>
    static GameObject Make(string name, Transform parent = null, float? x = null, float y = -300)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x ?? 1000 + 100 * column++, y, 0);
        home[o] = o.transform.localPosition;
        return o;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new() { return Make(name, parent).AddComponent<T>(); }

    static tk2dTextMesh Text(string name, string text, Transform parent = null, float? x = null)
    {
        tk2dTextMesh mesh = Make(name, parent, x, x == null ? -300 : 0).AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    static GameObject Tappable(string name, Transform parent = null)
    {
        GameObject o = Make(name, parent);
        o.AddComponent<tk2dSprite>();
        o.AddComponent<BoxCollider2D>();
        return o;
    }

    static tk2dUIItem Button(string name, GameObject target, string method, Transform parent = null, float? x = null, float y = -300)
    {
        GameObject o = Make(name, parent, x, y);
        o.AddComponent<BoxCollider>();
        tk2dUIItem item = o.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = method;
        return item;
    }

    static void LogoScene()
    {
        adManager ads = Make("adManager").AddComponent<adManager>();
        ads.logoSpr = Add<tk2dSlicedSprite>("logoSprite");
        ads.logoCamera = Make("logoCamera");
        for (int i = 1; i <= 3; i++)
        {
            GameObject o = Make("logoStone" + i, null, 150 * i, 1000);
            o.AddComponent<tk2dSprite>();
            o.AddComponent<BoxCollider2D>().size = new Vector2(64, 64);
            logoStone stone = o.AddComponent<logoStone>();
            stone.minSpeed = 150;
            stone.maxSpeed = 300;
            stone.minParts = 3;
            stone.maxParts = 6;
            stone.explodeForce = 40;
        }
        BoxCollider2D floor = Make("Floor", null, 325, 0).AddComponent<BoxCollider2D>();
        floor.size = new Vector2(800, 20);
        floor.isTrigger = true;
    }

    static void TapScene()
    {
        Make("adManager").AddComponent<adManager>().enabled = false;
        logo splash = Make("logo").AddComponent<logo>();
        splash.logoSpr = Add<tk2dSlicedSprite>("logoSprite");
        splash.tapToStartTxt = Text("tapToStartTxt", "Tap to start").gameObject.AddComponent<MeshRenderer>();
    }

    static void MainScene()
    {
        GameObject game = Make("test");
        test t = game.AddComponent<test>();
        GameObject stone = Make("stone");
        t.stoneSprite = Make("stoneSprite", stone.transform, 0, 0).AddComponent<tk2dSprite>();
        t.stoneSprite.gameObject.AddComponent<BoxCollider2D>();
        t.stoneNameText = Text("stoneNameText", "");
        t.stoneValueText = Text("stoneValueText", "");
        t.stoneHpText = Text("stoneHpText", "");
        t.defenceText = Text("defenceText", "");
        t.progressBar = Add<tk2dUIProgressBar>("progressBar");
        t.moneyText = Text("moneyText", "");
        t.gemText = Text("gemText", "");
        t.messageText = Text("messageText", "");
        t.pickaxeText = Text("pickaxeText", "");
        t.leftArrow = Tappable("arrowLeft");
        t.rightArrow = Tappable("arrowRight");
        t.generateBtn = Tappable("generateBtn");
        t.switchObject = Make("switchObject");
        t.switchTxt = Text("switchTxt", "1", t.switchObject.transform);
        t.craftUpBtn = Make("craftUpBtn", t.switchObject.transform);
        t.craftUpBtn.AddComponent<tk2dTextMesh>().text = "+";
        t.craftUpBtn.AddComponent<BoxCollider2D>();
        t.craftDownBtn = Make("craftDownBtn", t.switchObject.transform);
        t.craftDownBtn.AddComponent<tk2dTextMesh>().text = "-";
        t.craftDownBtn.AddComponent<BoxCollider2D>();
        t.backMenuBtnCollider = Tappable("backMenuBtn").GetComponent<BoxCollider2D>();
        t.backMenuBtnCollider.enabled = false;

        t.skillMenu = Make("skillMenu", null, 0, 0);
        Transform menu = t.skillMenu.transform;
        t.skillTitleText = Text("skillTitleText", "", menu);
        t.skillDescText = Text("skillDescText", "", menu);
        t.skillEffectText = Text("skillEffectText", "", menu);
        t.skillPriceText = Text("skillPriceText", "", menu);
        tk2dUIItem buy = Button("skillBuyBtn", game, "BuySkill", menu);
        buy.GetComponent<BoxCollider>().enabled = false;
        t.skillBuyBtn = buy.gameObject.AddComponent<tk2dSprite>();
        Text("skillBuyText", "Buy", buy.transform, 0);
        t.skillMaxText = Text("skillMaxText", "Max", menu).gameObject;
        t.skillMaxText.SetActive(false);
        string[] skills = { "autoClickFaster", "manualClickPower", "autoClickPower", "blacksmithExpertise", "upgradeBlacksmith",
            "blacksmithSkill", "blacksmithEfficiency", "gemFinder", "?", "idlePower", "gemWaster" };
        t.skillImages = skills.Select(name =>
        {
            GameObject image = Tappable(name, menu);
            image.tag = "Skill";
            return (tk2dBaseSprite)image.GetComponent<tk2dSprite>();
        }).ToArray();

        t.storeMenu = Make("storeMenu", null, 0, 0);
        Button("restoreBtn", game, "RestoreBtnClicked", t.storeMenu.transform);
        Button("watchVideoBtn", game, "WatchVideoBtnClicked", t.storeMenu.transform);
        t.helpMenu = Make("helpMenu", null, 0, 0);
        Text("helpText", "Tap the stone to break it. Buy skills, craft pickaxes with gems.", t.helpMenu.transform);
        Button("skillsBtn", game, "MenuBtnClick");
        t.storeBtnUIItem = Button("storeBtn", game, "MenuBtnClick");
        t.helpBtnUIItem = Button("helpBtn", game, "MenuBtnClick");
        Button("LeaderBtn", game, "MenuBtnClick");
        Button("AchievBtn", game, "MenuBtnClick");
        t.removeAdsBtn = Button("removeAdsBtn", game, "PurchaseBtnClicked", null, 0, -500).gameObject;
        Make("removeAdsSprite", t.removeAdsBtn.transform, 0, 0).AddComponent<tk2dSlicedSprite>();

        StartWithNoAds noAds = Make("StartWithNoAds").AddComponent<StartWithNoAds>();
        noAds.middleTop = Add<tk2dCameraAnchor>("middleTop");
        noAds.topLeft = Add<tk2dCameraAnchor>("topLeft");
        noAds.topRight = Add<tk2dCameraAnchor>("topRight");
        noAds.topBanner = Add<tk2dSprite>("topBanner").gameObject;
        noAds.bottomBanner = Add<tk2dSprite>("bottomBanner").gameObject;
    }
}
