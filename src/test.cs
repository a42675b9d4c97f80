/*
 * Runs a mining clicker game from one Unity component. Taps and a timed coroutine drain the
 * current stone's Hp, less its Defence. Killing a stone pays its Value, may award a gem and
 * unlocks the next stone. Gems buy crafted pickaxes whose power drives every hit, and money buys
 * ranks in the skills dictionary, whose Effect values tune hit speed, damage, gem odds and
 * crafting rolls. All progress is stored as strings in PlayerPrefs by Save and read back by Load,
 * and offline earnings are credited from a stored network time. Start must restore or first-save
 * the state before Init, UpdateSkills, UpdateStone and the coroutines read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using ChartboostSDK;

/// <summary>
/// Single MonoBehaviour that holds every piece of game state and drives input, menus, saving,
/// crafting and the platform hooks for leaderboards, ads and purchases.
/// </summary>
public class test : MonoBehaviour {
	public tk2dSprite stoneSprite;
	public tk2dTextMesh stoneNameText;
	public tk2dTextMesh stoneValueText;
	public tk2dTextMesh stoneHpText;
	public tk2dUIProgressBar progressBar;
	public tk2dTextMesh moneyText;
	public tk2dTextMesh gemText;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject generateBtn;
	public tk2dTextMesh pickaxeText;
	public GameObject craftUpBtn;
	public GameObject craftDownBtn;
	public tk2dTextMesh switchTxt;
	public GameObject switchObject;
	public tk2dTextMesh messageText;
	public BoxCollider2D backMenuBtnCollider;
	public tk2dTextMesh defenceText;
	public GameObject skillMenu;
	public tk2dTextMesh skillTitleText;
	public tk2dTextMesh skillDescText;
	public tk2dTextMesh skillEffectText;
	public tk2dTextMesh skillPriceText;
	public tk2dBaseSprite skillBuyBtn;
	public GameObject skillMaxText;
	/// <summary>
	/// Each sprite's GameObject name must be a key of skills: UpdateSkills looks skills up by
	/// skillImage.name, and Update stores the tapped collider's name in selectedSkill.
	/// </summary>
	public tk2dBaseSprite[] skillImages;
	/// <summary>
	/// Empty means no skill is picked. UpdateSkillsDesc and the buy-button half of UpdateSkills
	/// skip work while it is empty.
	/// </summary>
	private string selectedSkill=string.Empty;
	public GameObject storeMenu;
	/// <summary>
	/// CraftPickaxe passes this to MenuBtnClick to open the store when gems run short; its name
	/// must be "storeBtn" for the menu switch to match it.
	/// </summary>
	public tk2dUIItem storeBtnUIItem;
	public GameObject helpMenu;
	/// <summary>
	/// ShowInitHelp passes this to MenuBtnClick, so its name must be "helpBtn" for the help panel
	/// to open.
	/// </summary>
	public tk2dUIItem helpBtnUIItem;
	public GameObject removeAdsBtn;
	
	/// <summary>
	/// Kept as a double so late-game values far beyond int range fit. It is written with ToString
	/// and read back with Double.Parse.
	/// </summary>
	private double money;
	/// <summary>
	/// Lifetime earnings: KillStone adds each Value here as well as to money, but spending only
	/// lowers money. It is the score posted to the money leaderboard.
	/// </summary>
	private double maxMoney;
	private long stonesCounter;
	/// <summary>
	/// Starting gems for a fresh player; the first Save in Start persists this default.
	/// </summary>
	private double gems=5;
	
	/// <summary>
	/// Index of the furthest stone reachable. KillStone raises it to currentStone+1 only when the
	/// frontier stone dies, and the right arrow shows only while it exceeds currentStone.
	/// </summary>
	private double levelUnlocked;
	/// <summary>
	/// Index into stones. Values above 50 point at generated Hellstone entries, which UpdateStone
	/// keeps so that stones.Count equals currentStone+1.
	/// </summary>
	private int currentStone;
	/// <summary>
	/// Hp left on the stone on screen. DisplayStone resets it to the full Hp, and DamageStone and
	/// AutoDamage lower it.
	/// </summary>
	private double currentStoneHp;
	/// <summary>
	/// Selected crafting tier. It costs floor(3.4^page) gems, it is the tier the crafting roll
	/// starts from, and CheckArrows keeps it between 0 and the gemWaster rank.
	/// </summary>
	private double craftingPage;
	
	/// <summary>
	/// Starting pick: 20 power with upgradeBlacksmith Effect 200 works out to quality 20 / (200/10)
	/// = 100%, matching the default below.
	/// </summary>
	private double pickaxePower=20;
	private string pickaxeName="Toy Pickaxe";
	private double pickaxeQuality=100;

	private long currentNtpTime;
	/// <summary>
	/// When true, each manual hit snaps the sprite back to the origin and replays the shake
	/// sequence.
	/// </summary>
	public bool shakeMode=true;

	/// <summary>
	/// Blocks a second GenerateButtonClick while the button tween runs; it is cleared only after
	/// CraftPickaxe returns.
	/// </summary>
	private bool isCraftBtnPressed;
	/// <summary>
	/// Built once in Start with autoKillOnComplete off, so DamageStone can replay it with
	/// GoToAndPlay(0) on every tap.
	/// </summary>
	private Sequence shakeAnimation;
	/// <summary>
	/// realtimeSinceStartup at the moment of pausing; the resume branch of OnApplicationPause
	/// subtracts it to get the seconds away.
	/// </summary>
	private double lastTimePaused;

	/// <summary>
	/// True while a DisplayMessageCoroutine holds the message line. DisplayRandomMessages waits on
	/// it so it does not overwrite event messages.
	/// </summary>
	private bool isMessageDisplaying;
	private bool isGettingTimeFromNTP;
	/// <summary>
	/// Keys used by every ReportScore call; the values are the leaderboard ids passed to Social.
	/// </summary>
	private Dictionary<string, string> leaderboardIDS = new Dictionary<string, string> 
	{ 
		{ "stones", "LEADERBOARD_STONES_ID" }, { "level", "LEADERBOARD_LEVEL_ID" }, { "money", "LEADERBOARD_MONEY_ID" }
	};
	private bool isLeaderboardLoaded;
	private bool allowQuitting;
	/// <summary>
	/// Set false at the start of Save and true at its end.
	/// </summary>
	private bool doneSaving;
	
	/// <summary>
	/// Base table of 51 stones, indices 0 to 50, ending with Hellstone Lv. 1. Each hit removes
	/// attack minus Defence, so a stone whose Defence reaches the attack takes no damage.
	/// UpdateStone appends entries past index 50 and trims back to 51.
	/// </summary>
	private List<Stone> stones = new List<Stone>(){	new Stone{Name="Poo",Value=2,Hp=100, Defence=0}, new Stone{Name="Paper",Value=10,Hp=400, Defence=3}
		, new Stone{Name="Salt",Value=22,Hp=700, Defence=15},
		new Stone{Name="Clay",Value=50,Hp=1400, Defence=35}, new Stone{Name="Rock",Value=120,Hp=2200, Defence=90}, new Stone{Name="Coal",Value=275,Hp=4000, Defence=200}, 
		new Stone{Name="Bone",Value=580,Hp=7000, Defence=380},
		new Stone{Name="Lead",Value=1100,Hp=12400, Defence=700}, new Stone{Name="Iron",Value=1850,Hp=16000, Defence=1140},  new Stone{Name="Copper",Value=3200,Hp=25000, Defence=1600},
		new Stone{Name="Carbonite",Value=5200,Hp=40000, Defence=2500}, new Stone{Name="Quartz",Value=8600,Hp=64000, Defence=3800}, new Stone{Name="Spooky Bone",Value=14000,Hp=92000, Defence=5400},
		new Stone{Name="Silver",Value=20000,Hp=128000, Defence=7200}, new Stone{Name="Crystal",Value=42000,Hp=200000, Defence=9999}, new Stone{Name="Topaz",Value=140000,Hp=500000, Defence=13500},
		new Stone{Name="Amethyst",Value=480000,Hp=1400000, Defence=18000}, new Stone{Name="Aquamarine",Value=2200000,Hp=4800000, Defence=24500}, new Stone{Name="Emerald",Value=7200000,Hp=13000000, Defence=34000},

		new Stone{Name="Ruby",Value=25500000,Hp=42000000, Defence=50000}, new Stone{Name="Sapphire",Value=85000000,Hp=120000000, Defence=80000}, new Stone{Name="Haunted Bone",Value=190000000,Hp=200000000, Defence=130000},
		new Stone{Name="Gold",Value=400000000,Hp=360000000, Defence=200000}, new Stone{Name="Platinum",Value=760000000,Hp=500000000, Defence=295000}, new Stone{Name="Diamond",Value=1600000000,Hp=700000000, Defence=440000},
		new Stone{Name="Mithril",Value=2800000000,Hp=1000000000, Defence=680000}, new Stone{Name="Obsidian",Value=4800000000,Hp=1400000000, Defence=1050000}, new Stone{Name="Earth Essence",Value=8200000000,Hp=2000000000, Defence=1400000},

		new Stone{Name="Orbium",Value=13500000000,Hp=2600000000, Defence=2000000}, new Stone{Name="Novalite",Value=24500000000,Hp=3500000000, Defence=2800000}, new Stone{Name="Magic Crystal",Value=42000000000,Hp=4900000000, Defence=4000000},
		new Stone{Name="Darkstone",Value=70000000000,Hp=7200000000, Defence=5800000}, new Stone{Name="Adamantium",Value=125000000000,Hp=10000000000, Defence=8500000}, new Stone{Name="Fire Essence",Value=200000000000,Hp=14000000000, Defence=12000000},
		new Stone{Name="Lunalite",Value=340000000000,Hp=20000000000, Defence=17000000}, new Stone{Name="Mysterium",Value=580000000000,Hp=30000000000, Defence=24000000}, new Stone{Name="Cursed Bone",Value=1050000000000,Hp=45000000000, Defence=33500000},

		new Stone{Name="Wind Essence",Value=1700000000000,Hp=68000000000, Defence=48000000}, new Stone{Name="Unobtanium",Value=3000000000000,Hp=100000000000, Defence=69000000}, new Stone{Name="Sollite",Value=4800000000000,Hp=130000000000, Defence=95000000},
		new Stone{Name="Water Essence",Value=7200000000000,Hp=175000000000, Defence=138000000}, new Stone{Name="Absurdium",Value=12000000000000,Hp=240000000000, Defence=205000000}, new Stone{Name="Cosmolite",Value=20000000000000,Hp=320000000000, Defence=300000000},
		new Stone{Name="Shadow Essence",Value=30000000000000,Hp=435000000000, Defence=440000000}, new Stone{Name="Demonite",Value=48000000000000,Hp=590000000000, Defence=640000000}, new Stone{Name="Eternium",Value=72000000000000,Hp=780000000000, Defence=950000000},

		new Stone{Name="Mysticite",Value=110000000000000,Hp=1050000000000, Defence=1400000000}, new Stone{Name="Light Essence",Value=170000000000000,Hp=1350000000000, Defence=2000000000}, new Stone{Name="Soulstone",Value=270000000000000,Hp=1800000000000, Defence=3100000000},
		new Stone{Name="Arcanium",Value=420000000000000,Hp=2400000000000, Defence=4800000000}, new Stone{Name="Hellstone Lv. 1",Value=680000000000000,Hp=3200000000000, Defence=7000000000}
	};
	/// <summary>
	/// Skill state keyed by the names of the skill sprites. Rank is compared with Cap, Cost is the
	/// next price, and Effect means something different per key (a delay for autoClickFaster, a
	/// percent for the power skills, a per-mille gem chance for gemFinder). BuySkill and
	/// UpdateSkillsDesc hold matching per-key formulas.
	/// </summary>
	private Dictionary<string, Skill> skills = new Dictionary<string, Skill>()
	{
		{ "autoClickFaster", new Skill { Rank=0, Cost=100, Effect=3000, Cap=50, Description="Increases the frequency of automatic clicks.", Title="Auto Click Faster", EffectDesc="Clicks per Second:" } },
		{ "manualClickPower", new Skill { Rank=0, Cost=400, Effect=100, Cap=500, Description="Increases the power of manual clicking.", Title="Manual Click Power", EffectDesc="Power:" } },
		{ "autoClickPower", new Skill { Rank=0, Cost=900, Effect=50, Cap=500, Description="Increases the power of automatic clicks.", Title="Auto Click Power", EffectDesc="Power:" } },
		{ "blacksmithExpertise", new Skill { Rank=0, Cost=40000, Effect=0, Cap=10, Description="Increases the likelihood of crafting with + bonuses.", Title="Blacksmith Expertise", EffectDesc="Level:" } },
		{ "upgradeBlacksmith", new Skill { Rank=0, Cost=30, Effect=200, Cap=5000, Description="Makes the blacksmith slightly better, increasing the base power of the pickaxes he produces.", Title="Upgrade Blacksmith", EffectDesc="Base Power:" } },
		{ "blacksmithSkill", new Skill { Rank=0, Cost=80000, Effect=0, Cap=30, Description="Increases the general quality of crafted gear.", Title="Blacksmith Skill", EffectDesc="Average Quality:" } },
		{ "blacksmithEfficiency", new Skill { Rank=0, Cost=200000, Effect=0, Cap=50, Description="Small chance the blacksmith will not use a gem while crafting.", Title="Blacksmith Efficiency", EffectDesc="Chance:" } },
		{ "gemFinder", new Skill { Rank=0, Cost=800000, Effect=20, Cap=40, Description="Increases the odds of finding a gem.", Title="Gem Finder", EffectDesc="Chance:" } },
		{ "?", new Skill { Rank=0, Cost=2400000, Effect=0, Cap=30, Description="?", Title="?" } },
		{ "idlePower", new Skill { Rank=0, Cost=2800, Effect=0, Cap=50, Description="Can earn gold even while the game is closed.", Title="Idle Power", EffectDesc="Power:" } },
		{ "gemWaster", new Skill { Rank=0, Cost=90000000, Effect=1, Cap=5, Description="Allows you to use several gems at once to ensure crafting a higher tier of a pick. But it's not really worth it.", Title="Gem Waster", EffectDesc="Max Gems at Once:" } }
	};

	/// <summary>
	/// Each id is incremented by one step for every stone killed.
	/// </summary>
	private string[] AchievementIDS = new string[] 
	{
		"ACHIEVEMENT_ID_1","ACHIEVEMENT_ID_2","ACHIEVEMENT_ID_3","ACHIEVEMENT_ID_4"
	};

	/// <summary>
	/// Writes every persistent field as a PlayerPrefs string, plus "hadBirth" so Start can tell a
	/// returning player from a new one. It does not write "lastTime"; OnApplicationQuit and
	/// OnApplicationPause store that right after calling Save.
	/// </summary>
	private void Save()
	{
		doneSaving = false;
		
		print ("In save method");
		PlayerPrefs.SetInt("hadBirth",1);
		PlayerPrefs.SetString("money", money.ToString());
		PlayerPrefs.SetString("maxMoney", maxMoney.ToString());
		PlayerPrefs.SetString("stonesCounter", stonesCounter.ToString());
		PlayerPrefs.SetString("gems", gems.ToString());
		
		PlayerPrefs.SetString("levelUnlocked", levelUnlocked.ToString());
		
		PlayerPrefs.SetString("craftingPage", craftingPage.ToString());
		
		
		PlayerPrefs.SetString("pickaxeName", pickaxeName);
		PlayerPrefs.SetString("pickaxePower", pickaxePower.ToString());
		PlayerPrefs.SetString("pickaxeQuality", pickaxeQuality.ToString());

		PlayerPrefs.SetInt("currentStone", currentStone);
		
		
		foreach(KeyValuePair<string,Skill> entry in skills) 
		{
			// Concatenating String.Empty with a double uses the same ToString conversion Load
			// parses back with Double.Parse.
			PlayerPrefs.SetString(entry.Key+"_Rank",String.Empty+skills[entry.Key].Rank);
			PlayerPrefs.SetString(entry.Key+"_Cost",String.Empty+skills[entry.Key].Cost);
			PlayerPrefs.SetString(entry.Key+"_Effect",String.Empty+skills[entry.Key].Effect);
		}
		// Scores are posted only when already signed in, so the periodic save never opens a
		// sign-in prompt.
		if(Social.localUser.authenticated)
		{
			PostLeaderboardScore();
		}
		doneSaving = true;
		
	} 
	
	/// <summary>
	/// Reads back each key Save wrote, in the same string form. Every skill key, including "?", is
	/// read, so the set of keys in skills must match what was saved.
	/// </summary>
	private void Load()
	{
		money = Double.Parse(PlayerPrefs.GetString("money"));
		maxMoney = Double.Parse(PlayerPrefs.GetString("maxMoney"));
		stonesCounter = Int64.Parse(PlayerPrefs.GetString("stonesCounter"));
		gems = Double.Parse(PlayerPrefs.GetString("gems"));
		
		levelUnlocked = Double.Parse(PlayerPrefs.GetString("levelUnlocked"));
		
		craftingPage = Double.Parse(PlayerPrefs.GetString("craftingPage"));
		
		pickaxeName = PlayerPrefs.GetString("pickaxeName");
		pickaxePower = Double.Parse(PlayerPrefs.GetString("pickaxePower"));
		pickaxeQuality = Double.Parse(PlayerPrefs.GetString("pickaxeQuality"));
		
		currentStone = PlayerPrefs.GetInt("currentStone");
		// Rebuilds any Hellstone entries past index 50 up to the loaded currentStone before the
		// stone is shown. Without this, stones[currentStone] would be out of range.
		UpdateStone(0);
		
				
		foreach(KeyValuePair<string,Skill> entry in skills) 
		{
			skills[entry.Key].Rank = Double.Parse(PlayerPrefs.GetString(entry.Key+"_Rank"));
			skills[entry.Key].Cost = Double.Parse(PlayerPrefs.GetString(entry.Key+"_Cost"));
			skills[entry.Key].Effect = Double.Parse(PlayerPrefs.GetString(entry.Key+"_Effect"));
		} 

		// "-1" is the fallback when no quit or pause time was ever stored, and it disables the
		// offline payout below.
		Int64 lastTime = Int64.Parse(PlayerPrefs.GetString("lastTime", "-1"));



		// Offline gold needs both the NTP time fetched at this start and a stored quit time;
		// otherwise only a debug line is logged.
		if (adManager.use.startingTimeNtp>-1 && lastTime>-1)
		{
			// Gold per second = hits per second (3000/Effect) × damage per hit capped at the
			// stone's Hp × Value per Hp. Defence is ignored. Example: Effect 3000, power 2000,
			// autoClickPower 100 → min(400, 2000) on Paper → 1 × 400 × 10/400 = $10/s.
			double goldPerSecond = Math.Max (0, Math.Floor (3000/skills["autoClickFaster"].Effect*Math.Min (stones[currentStone].Hp,pickaxePower*(skills["autoClickPower"].Effect/100))*stones[currentStone].Value/stones[currentStone].Hp));
			// Seconds away: the NTP time at this start less the one saved at the last quit or pause.
			double goldGathered = (adManager.use.startingTimeNtp-lastTime)*goldPerSecond;
			// New players usually earn 0 here: power 20 at 50% is 10 damage on Poo → floor(10 ×
			// 2/100) = 0, so no message is shown.
			if (goldGathered>0)
			{
				money+=goldGathered;
				moneyText.text = "$"+commalize(money);
				DisplayMessage ("You made $"+commalize(goldGathered)+" while you were gone");
			}
		}
		else
		{
			Debug.Log ("starting: "+adManager.use.startingTimeNtp+" quit: "+lastTime);
		}
	}
	private void InitIOSLeaderboard(bool success)
	{

	}
	private void ShowIOSLeaderboard(bool success)
	{
		
	}
	
	/// <summary>
	/// Only signs in and shows the result through adManager; it reports nothing. Start calls it on
	/// launch.
	/// </summary>
	private void TryToAuthenticateSocial()
	{
		// Authenticate and register a ProcessAuthentication callback
		// This call needs to be made before we can proceed to other calls in the Social API
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) => {
				adManager.use.DisplayMessage("Google Play Services log-in: " + (success?"Authenticated":"Failed"));
				
				return;
			});
		} 
	}
	/// <summary>
	/// Posts maxMoney, stonesCounter and levelUnlocked+1, so stone index 0 counts as level 1. When
	/// signed out it first authenticates and posts only on success. Convert.ToInt64 rounds the
	/// doubles and throws OverflowException past the long range.
	/// </summary>
	private void PostLeaderboardScore()
	{
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) => {
				
				adManager.use.DisplayMessage ("Google Play Services log-in: " + (success?"Authenticated":"Failed"));
				if(success)
				{
					// report score
					Social.ReportScore(Convert.ToInt64(maxMoney), leaderboardIDS["money"], (bool didReportScore) => {
						
						return;
					});
					Social.ReportScore(stonesCounter, leaderboardIDS["stones"], (bool didReportScore) => {
						
						return;
					});
					Social.ReportScore(Convert.ToInt64(levelUnlocked+1), leaderboardIDS["level"], (bool didReportScore) => {
						
						return;
					});
				}
				return;
			});
		} 
		else
		{
			// report score
			Social.ReportScore(Convert.ToInt64(maxMoney), leaderboardIDS["money"], (bool didReportScore) => {
				
				return;
			});
			Social.ReportScore(stonesCounter, leaderboardIDS["stones"], (bool didReportScore) => {
				
				return;
			});
			Social.ReportScore(Convert.ToInt64(levelUnlocked+1), leaderboardIDS["level"], (bool didReportScore) => {
				
				return;
			});

		}
	}


	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the Chartboost reward handler attached
	/// only while this component is active.
	/// </summary>
	void OnEnable() 
	{
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
	}
	void OnDisable() 
	{
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
	}
	void Start ()
	{
		// Purchase results arrive through this event, which grants gems in purchaseSucceededEvent.
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;

		if(!Social.localUser.authenticated)
		{
			TryToAuthenticateSocial();
		}
		// A 0.5-second shake of the stone sprite's localPosition with a 16-unit strength on x and
		// y. It is replayed on every manual hit.
		shakeAnimation = new Sequence();
		shakeAnimation.Append(
			HOTween.Shake(
				stoneSprite.transform,
				0.5f,
				new TweenParms().Prop(
					"localPosition", 
					new Vector3(16, 16, 0f)
				),
				1f,
				0.15f
			) 
		);
		
		shakeAnimation.autoKillOnComplete = false;
		// First run: Save writes the defaults so that every later Load finds every key, and the
		// help panel opens. Otherwise the stored state is loaded.
		if (!PlayerPrefs.HasKey("hadBirth"))
		{
			Save();

			StartCoroutine(ShowInitHelp());
		}
		else
		{
			Load();
		}
		// The remove-ads teaser runs only when no "fullApp" key exists and adManager reports the
		// full-app check as Failed; otherwise the button is hidden.
		if (!PlayerPrefs.HasKey("fullApp") && adManager.use.fullApp==adManager.adStatus.Failed)
		{
			StartCoroutine(ShowRemoveAdsButton());
		}
		else{
			removeAdsBtn.SetActive(false);
		}
		

		// These run after Load so the pickaxe label, skill icons and stone reflect the restored
		// values. UpdateStone(0) adds nothing here when Load already built the Hellstones.
		Init();
		UpdateSkills();
		UpdateStone(0);		
		
		StartCoroutine(AutoDamage());
		StartCoroutine(SavingCoRoutine());
		StartCoroutine(DisplayRandomMessages());
	}	

	/// <summary>
	/// Opens help, then after 5 seconds closes it through the same toggle, but only if help is
	/// still the open panel, so a player who already closed it or switched panels is not disturbed.
	/// </summary>
	IEnumerator ShowInitHelp()
	{
		
		StartCoroutine(MenuBtnClick(helpBtnUIItem));
		yield return new WaitForSeconds(5f);
		if (currentMenu==menu.Help){
			StartCoroutine(MenuBtnClick(helpBtnUIItem));
		}
	}
	/// <summary>
	/// Endless teaser loop: after 15 s the button slides out to x = sprite width + bounds width,
	/// stays 5 s, slides back to x 0, then waits 135 s. The tweens are not awaited, so one cycle
	/// takes 155 s.
	/// </summary>
	IEnumerator ShowRemoveAdsButton()
	{

		while(true)
		{
			yield return new WaitForSeconds(15f);
			float toXPos = removeAdsBtn.GetComponentInChildren<tk2dSlicedSprite>().dimensions.x;
			toXPos+= removeAdsBtn.GetComponentInChildren<tk2dSlicedSprite>().GetBounds().size.x;
			Debug.Log (toXPos.ToString ());
			HOTween.To(removeAdsBtn.transform, 1f, 
			           new TweenParms().Prop("position", new Vector3(
				toXPos,removeAdsBtn.transform.position.y,removeAdsBtn.transform.position.z
			))); 
			yield return new WaitForSeconds(5f);
			HOTween.To(removeAdsBtn.transform, 1f, 
			           new TweenParms().Prop("position", new Vector3(
				0,removeAdsBtn.transform.position.y,removeAdsBtn.transform.position.z
				))); 
			yield return new WaitForSeconds(135f);
		}
	}
	/// <summary>
	/// After a 5-second delay, shows a stats tip whenever the message line is free. Each tip
	/// differs from the last by re-rolling one frame at a time until the index changes.
	/// </summary>
	IEnumerator DisplayRandomMessages()
	{
			yield return new WaitForSeconds(5f);
			int messages = 2;
			int messageToDisplay = UnityEngine.Random.Range (0,messages);
			while(true)
			{
			if(isMessageDisplaying)
			{
				yield return null;
			}
			else{
					// With two messages this alternates 0 and 1. The first tip is the one not
					// picked by the initial roll.
					int previousMessage = messageToDisplay;
					while(previousMessage == messageToDisplay)
					{
						messageToDisplay = UnityEngine.Random.Range (0,messages);
						yield return null;
					}
				string message = string.Empty;
				switch(messageToDisplay)
				{

				case 0:
					// Same auto-mining rate formula as Load's offline payout, shown without
					// commalize.
					double goldPerSecond = Math.Max (0, Math.Floor (3000/skills["autoClickFaster"].Effect*Math.Min (stones[currentStone].Hp,pickaxePower*(skills["autoClickPower"].Effect/100))*stones[currentStone].Value/stones[currentStone].Hp));
					message+= "currently automatic mining gets $"+goldPerSecond+ " per second";
					break;
				case 1:
					// Per-hit damage from raw pickaxe power minus the stone's Defence, floored at
					// 0. It leaves out the manual and auto power percentages used for real hits.
					string damagePerSecond = commalize(Math.Max (0, pickaxePower-stones[currentStone].Defence));
					message+="currently hitting the stone with "+damagePerSecond+ " damage";
					break;
				}

				// Started by name so DisplayMessage can stop it by name. Unity runs it up to its
				// first yield at once, so isMessageDisplaying is already true when this loop
				// checks again next frame.
				StartCoroutine("DisplayMessageCoroutine",message);
		}
				yield return null;
			}
	}
	/// <summary>
	/// Any running message is stopped and replaced, so the new text shows at once with a fresh
	/// 8-second timer.
	/// </summary>
	private void DisplayMessage(string m)
	{
		if(isMessageDisplaying)
		{
			StopCoroutine("DisplayMessageCoroutine");
			StartCoroutine("DisplayMessageCoroutine",m);
		}
		else{
			StartCoroutine("DisplayMessageCoroutine",m);
		}
	}
	/// <summary>
	/// Holds the text for 8 seconds, then clears it. If stopped early, the flag stays true until
	/// the replacing coroutine ends.
	/// </summary>
	IEnumerator DisplayMessageCoroutine(string m)
	{
		isMessageDisplaying = true;
		messageText.text = m;
		yield return new WaitForSeconds(8f);
		messageText.text = string.Empty;
		isMessageDisplaying=false;
	}
	
	void OnApplicationQuit()
	{
		Save();
		// Load later parses this with Int64.Parse and subtracts it from the NTP time at startup,
		// so its string form must be a whole number of seconds.
		PlayerPrefs.SetString("lastTime", NetworkTime.GetNetworkTime().ToString());
	}
	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			// Paused: remember when, save, and store the network time as the offline reference for
			// the next cold start.
			lastTimePaused = Time.realtimeSinceStartup;

			Save();
			PlayerPrefs.SetString("lastTime",NetworkTime.GetNetworkTime().ToString());
		}
		else
		{
			// Resume payout uses a simpler rate than Load: min(Hp, pickaxePower) × Value / Hp per
			// second, with no skill factors. Example: power 200 on Paper (400 Hp, $10) → $5/s, so
			// 60 s away pays $300.
			double goldPerSecond = Math.Max (0, Math.Floor (Math.Min (stones[currentStone].Hp,pickaxePower)*stones[currentStone].Value/stones[currentStone].Hp));

			double goldGathered = Math.Floor (Time.realtimeSinceStartup-lastTimePaused)*goldPerSecond;
			if (goldGathered>0)
			{
				money+=goldGathered;
				moneyText.text = "$"+commalize(money);
				DisplayMessage ("You made $"+commalize(goldGathered)+" while you were gone");
			}
		}
	}

	/// <summary>
	/// Formats a number for labels: below 1000 it is plain ToString; otherwise digits are peeled
	/// off the right with a comma every three. Numbers of 11 or more digits are cut to two
	/// truncated decimals with a suffix: "b" for 1e9 units, "qt" for 1e18 and "o" for 1e27.
	/// </summary>
	private string commalize(double n)
	{
		if (n<1000)
		{
			return n.ToString ();
		}
		int counter = 0;
		double x = n;
		// The ones digit starts the string, and n drops it, so later branches count from the tens
		// digit.
		string returnValue = (n%10).ToString();
		n = Math.Floor(n/10);
		 
		// counter ends as the digit count minus one, e.g. 9 for 1,234,567,890.
		while ((x/10)>=1)
		{
			counter++;
			x/=10;
		}
		// 29+ digits: n has already lost one digit, so dividing by 1e24 drops 25 in all. The next
		// three digits become "d.dd" plus "o", and counter keeps only the leading digits still to
		// place.
		if (counter>=28)
		{
			n = Math.Floor (n/1e24);
			returnValue = n%10+"o";
			n = Math.Floor(n/10);
			returnValue = n%10+returnValue;
			n = Math.Floor(n/10);
			returnValue = n%10+"."+returnValue;
			counter-=27;
			n = Math.Floor(n/10);
		}
		else if (counter>=19)
		{
			// 20 to 28 digits: 16 digits dropped in all, leaving a "d.dd" mantissa in units of
			// 1e18 with suffix "qt".
			n = Math.Floor (n/1000000000000000);
			returnValue = n%10+"qt";
			n = Math.Floor(n/10);
			returnValue = n%10+returnValue;
			n = Math.Floor(n/10);
			returnValue = n%10+"."+returnValue;
			counter-=18;
			n = Math.Floor(n/10);
		}
		else if (counter>=10)
		{
			// 11 to 19 digits: 7 digits dropped in all. Example 12,345,678,901: n becomes 1234 →
			// "4b" → "34b" → "2.34b", counter 1, and the loop prepends "1" → "12.34b".
			n = Math.Floor (n/1000000);
			returnValue = n%10+"b";
			n = Math.Floor(n/10);
			returnValue = n%10+returnValue;
			n = Math.Floor(n/10);
			returnValue = n%10+"."+returnValue;
			counter-=9;
			n = Math.Floor(n/10);
		}
		// Prepends the remaining digits. The comma goes in before every third added digit because
		// returnValue already holds one digit, giving "1,234,567,890".
		for (int i=1;i<=counter;i++)
		{
			if (i%3==0)
			{
				returnValue = ","+returnValue;
			}
			returnValue = n%10+returnValue;
			n = Math.Floor(n/10);
		}
		return returnValue;
	}

	/// <summary>
	/// Saves once a minute in addition to the saves on pause and quit.
	/// </summary>
	IEnumerator SavingCoRoutine()
	{
		
		while(true)
		{
			yield return new WaitForSeconds(60f);
			Save();
		}
	}
	
	
	/// <summary>
	/// Refreshes the pickaxe label and crafting controls from the current state; Start calls it
	/// after Load.
	/// </summary>
	private void Init()
	{
		pickaxeText.text = pickaxeName+"\nPower:"+commalize(pickaxePower)+"\nQuality:"+pickaxeQuality+"%";
		CheckArrows();
	}
	
	void Update () 
	{
		// GetKey fires every frame the key is held, so holding Escape or the Android back button
		// quits.
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		// Ignores taps while a Chartboost impression is visible, so ad taps do not reach the game.
		if (Input.GetMouseButtonDown(0) && !Chartboost.isImpressionVisible()) { // if left button pressed...
			
			// A zero-length ray from the tap's world point acts as a point test against 2D
			// colliders. Every branch below dispatches on the hit collider's name or tag.
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, 0f);
			if(hit.collider!=null)
			{
				Debug.Log (hit.collider.name);
				// isCraftBtnPressed stops overlapping craft animations and double crafts from
				// rapid taps.
				if (!isCraftBtnPressed && hit.collider.name=="generateBtn") 
				{
					isCraftBtnPressed = true;
					StartCoroutine(GenerateButtonClick());
				}
				if (hit.collider.name=="stoneSprite") 
				{

					DamageStone();
				}
				if (hit.collider.name=="arrowLeft") 
				{
					// Stops at the first stone. UpdateStone(2) drops the last generated Hellstone
					// while still past index 50.
					if(currentStone>0)
					{
						currentStone--;
					}

					UpdateStone(2);
				}
				if (hit.collider.name=="arrowRight") 
				{
					// No bound is checked here: the right arrow is only active while levelUnlocked
					// > currentStone, and UpdateStone(1) then appends the next Hellstone when the
					// index is past 50.
					currentStone++;
					
					
					UpdateStone(1);
				}
				if (hit.collider.name=="craftUpBtn") 
				{
					craftingPage++;
					CheckArrows();
				}
				if (hit.collider.name=="craftDownBtn") 
				{
					craftingPage--;
					CheckArrows();
				}
				if (hit.collider.tag == "Skill") 
				{
					// Clears the grey tint from every skill icon, keeping each alpha, then greys
					// only the tapped one to mark the selection.
					foreach (tk2dSprite image in skillImages)
					{
						image.color = new Color(1,1,1,image.color.a);
					}
					
					tk2dSprite skillImage = hit.collider.GetComponent<tk2dSprite>();
					skillImage.color = new Color(0.5f,0.5f,0.5f,skillImage.color.a);
					selectedSkill = hit.collider.name;
					
					UpdateSkillsDesc ();
					
					
					// The buy button is fully opaque and clickable only when the skill is
					// affordable and below Cap. Otherwise it is faded with its collider off, and
					// the max label appears when Cap is reached. UpdateSkills repeats this logic
					// after money changes.
					if (money>=skills[selectedSkill].Cost && skills[selectedSkill].Rank<skills[selectedSkill].Cap)
					{
						Color c1 = skillBuyBtn.color;
						c1.a = 1;
						skillBuyBtn.color = c1;
						
						
						c1 = skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color;
						c1.a = 1;
						
						skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color = c1;
						
						skillBuyBtn.gameObject.GetComponent<BoxCollider>().enabled = true;
						
						skillMaxText.SetActive (false);
					}
					else
					{
						Color c1 = skillBuyBtn.color;
						c1.a = 0.5f;
						skillBuyBtn.color = c1;
						
						
						c1 = skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color;
						c1.a = 0.5f;
						
						skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color = c1;
						
						skillBuyBtn.gameObject.GetComponent<BoxCollider>().enabled = false;
						
						if (skills[selectedSkill].Rank>=skills[selectedSkill].Cap){
							skillMaxText.SetActive (true);
						}
						else{
							skillMaxText.SetActive (false);
						}
						
					}
					
					
					
					
				}
				if (hit.collider.name=="backMenuBtn") 
				{
					StartCoroutine(BackMenuButtonClick ());
				}
			}
		}
		
	}
	
	
	
	/// <summary>
	/// Fills the skill panel for selectedSkill with a "current -&gt; next" preview. Each case
	/// mirrors the BuySkill formula for that key, so the two must be changed together.
	/// </summary>
	private void UpdateSkillsDesc()
	{
		if (selectedSkill==string.Empty)
		{
			return;
		}
		
		skillTitleText.text = skills[selectedSkill].Title;
		skillDescText.text = skills[selectedSkill].Description;
		
		skillEffectText.text = skills[selectedSkill].EffectDesc;
		skillPriceText.text = "Cost:$"+commalize(skills[selectedSkill].Cost);
		
		switch(selectedSkill)
		{
		case "autoClickFaster":
			// Clicks per second to two decimals: Effect 3000 → floor(300000/3000)/100 = 1, and the
			// next rank's 2850 → 1.05, shown as "1->1.05".
			skillEffectText.text += Math.Floor(300000/skills[selectedSkill].Effect)/100+"->"+Math.Floor(300000/(skills[selectedSkill].Effect*0.95))/100;
			break;
		case "manualClickPower":
			skillEffectText.text += skills[selectedSkill].Effect+"%->"+(skills[selectedSkill].Effect+15)+"%";
			break;
		case "autoClickPower":
			skillEffectText.text += skills[selectedSkill].Effect+"%->"+(skills[selectedSkill].Effect+8)+"%";
			break;
		case "blacksmithExpertise":
			skillEffectText.text += skills[selectedSkill].Rank+"->"+(skills[selectedSkill].Rank+1);
			break;
		case "upgradeBlacksmith":
			// Shown base power is Effect/10: Effect 200 → 20, and the next rank
			// floor((200×1.06+120)/10) = 33.
			skillEffectText.text += commalize(Math.Floor(skills[selectedSkill].Effect/10))+" -> "+commalize(Math.Floor((skills[selectedSkill].Effect*1.06+120)/10));
			break;
		case "blacksmithSkill":
			skillEffectText.text += (skills[selectedSkill].Effect+100)+"%->"+(skills[selectedSkill].Effect+101)+"%";
			break;
		case "blacksmithEfficiency":
			skillEffectText.text += skills[selectedSkill].Effect+"%->"+(skills[selectedSkill].Effect+1)+"%";
			break;
		case "gemFinder":
			// Effect is a per-mille gem chance shown as a percent: Effect 20 → "2%->2.4%",
			// matching the per-kill roll in KillStone.
			skillEffectText.text += Math.Floor(100*skills[selectedSkill].Effect)/1000+"%->"+Math.Floor(100*(skills[selectedSkill].Effect+4))/1000+"%";
			break;
		case "gemIdler":
			break;
		case "idlePower":
			skillEffectText.text += skills[selectedSkill].Effect+"%->"+(skills[selectedSkill].Effect+2)+"%";
			break;
		case "gemWaster":
			// Shows how many gems the top crafting page will cost: rank 0 → 1, rank 1 → floor(3.4)
			// = 3.
			skillEffectText.text += Math.Floor(Math.Pow(3.4,skills[selectedSkill].Rank))+"->"+Math.Floor(Math.Pow(3.4,skills[selectedSkill].Rank+1));
			break;
			default:
			break;
			
		}
		
	}
	/// <summary>
	/// Which sliding panel is open. The code keeps at most one panel open: open panels sit at
	/// localPosition y -800, closed ones at 0.
	/// </summary>
	public enum menu
	{
		None,
		Skill,
		Store,
		Help
	}
	public menu currentMenu;

	/// <summary>
	/// Slides the open panel back to 0 and waits for the tween before clearing currentMenu and
	/// disabling the back button collider. Nothing happens when no panel is open.
	/// </summary>
	IEnumerator BackMenuButtonClick()
	{
		Debug.Log("current menu: "+currentMenu.ToString());
		switch(currentMenu)
		{
		case menu.Skill:
			yield return StartCoroutine(HOTween.To (skillMenu.transform, 
			              0.5f, 
			              new TweenParms().Prop("localPosition",new Vector3(0,0,0))
			              ).WaitForCompletion()); 
			currentMenu=menu.None;
			backMenuBtnCollider.enabled = false;
			break;
		case menu.Store:
			yield return StartCoroutine( HOTween.To (storeMenu.transform, 
			              0.5f, 
			              new TweenParms().Prop("localPosition",new Vector3(0,0,0))
			              ).WaitForCompletion()); 
			currentMenu=menu.None;
			backMenuBtnCollider.enabled = false;
			break;
		case menu.Help:
			yield return StartCoroutine( HOTween.To (helpMenu.transform, 
			              0.5f, 
			              new TweenParms().Prop("localPosition",new Vector3(0,0,0))
			              ).WaitForCompletion()); 
			currentMenu=menu.None;
			backMenuBtnCollider.enabled = false;
			break;
			
		}
	}
	
	/// <summary>
	/// Dispatches by the tapped item's name. The leaderboard and achievement buttons sign in if
	/// needed and open the platform UI. The three panel buttons toggle their panel or, when another
	/// is open, close it, wait 0.1 s, and open the requested one.
	/// </summary>
	IEnumerator MenuBtnClick(tk2dUIItem item)
	{
		Debug.Log(item.name);
		if (Chartboost.isImpressionVisible())
		{
			yield break;
		}
		if(item.name=="LeaderBtn")
		{
			// When signed out, the work happens in the callback and the coroutine falls through to
			// the panel switch, whose names do not match this button, so nothing more happens.
			if(!Social.localUser.authenticated)
			{
				Social.localUser.Authenticate((bool success) => {
					adManager.use.DisplayMessage("Google Play Services log-in: " + (success?"Authenticated":"Failed"));
					if(success)
					{
						Social.ReportScore(Convert.ToInt64(maxMoney), leaderboardIDS["money"], (bool didReportScore) => {
							
							return;
						});
						Social.ReportScore(stonesCounter, leaderboardIDS["stones"], (bool didReportScore) => {
							
							return;
						});
						Social.ReportScore(Convert.ToInt64(levelUnlocked+1), leaderboardIDS["level"], (bool didReportScore) => {
							
							return;
						});
						
						// Scores are posted before opening the leaderboard UI so it shows the
						// current totals.
						Social.ShowLeaderboardUI();
					}
					else
					{
						DisplayMessage("Cannot connect to google play services");
					}
					
					
					
					
					
					return;
				});
			}
			else
			{
				Social.ReportScore(Convert.ToInt64(maxMoney), leaderboardIDS["money"], (bool didReportScore) => {
					
					return;
				});
				Social.ReportScore(stonesCounter, leaderboardIDS["stones"], (bool didReportScore) => {
					
					return;
				});
				Social.ReportScore(Convert.ToInt64(levelUnlocked+1), leaderboardIDS["level"], (bool didReportScore) => {
					
					return;
				});
				Social.ShowLeaderboardUI();
				yield break;
			}

		}

		else if (item.name=="AchievBtn")
		{
			if(!Social.localUser.authenticated)
			{
				Social.localUser.Authenticate((bool success) => {
					adManager.use.DisplayMessage("Google Play Services log-in: " + (success?"Authenticated":"Failed"));
					if(success)
					{
						
						Social.ShowAchievementsUI();
					}
					else
					{
						DisplayMessage("Cannot connect to google play services");
					}

					
					return;
				});
			}
			else
			{
				Social.ShowAchievementsUI();
				yield break;
			}


		}
		switch(currentMenu)
		{
		// From no panel: currentMenu and the back collider are set before the slide starts, while
		// the switching cases below set them only after both tweens finish.
		case menu.None:
			if(item.name =="skillsBtn")
			{
				backMenuBtnCollider.enabled=true;
				currentMenu = menu.Skill;
				yield return 
					StartCoroutine(HOTween.To (skillMenu.transform, 
					                                             0.5f, 
					                                             new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
					                                             ).WaitForCompletion()); 
			}
			if(item.name =="storeBtn")
			{
				backMenuBtnCollider.enabled=true;
				currentMenu = menu.Store;
				yield return StartCoroutine(HOTween.To (storeMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                      ).WaitForCompletion()); 
			}
			if (item.name =="helpBtn")
			{
				backMenuBtnCollider.enabled=true;
				currentMenu = menu.Help;
				yield return StartCoroutine(HOTween.To (helpMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                      ).WaitForCompletion()); 
			}
			
			
			break;
		case menu.Skill:
			if(item.name =="skillsBtn")
			{
				yield return StartCoroutine(HOTween.To (skillMenu.transform, 
				                                             0.5f, 
				                                             new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                             ).WaitForCompletion()); 
				currentMenu = menu.None;
				backMenuBtnCollider.enabled=false;	
			}
			if(item.name =="storeBtn")
			{
				yield return StartCoroutine(HOTween.To (skillMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                      ).WaitForCompletion());
				yield return new WaitForSeconds(0.1f);
				yield return StartCoroutine(HOTween.To (storeMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                      ).WaitForCompletion());
				currentMenu = menu.Store;
				backMenuBtnCollider.enabled=true;	
			}
			if (item.name =="helpBtn")
			{
				yield return StartCoroutine(HOTween.To (skillMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                      ).WaitForCompletion()); 
				yield return new WaitForSeconds(0.1f);
				yield return StartCoroutine(HOTween.To (helpMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                      ).WaitForCompletion());
				currentMenu = menu.Help;
				backMenuBtnCollider.enabled=true;	
			}
			
			break;
		case menu.Help:
			if(item.name =="helpBtn")
			{
				yield return StartCoroutine(HOTween.To (helpMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                      ).WaitForCompletion()); 
				currentMenu = menu.None;
				backMenuBtnCollider.enabled=false;	
			}
			if(item.name =="storeBtn")
			{
				yield return StartCoroutine(HOTween.To (helpMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                      ).WaitForCompletion());
				yield return new WaitForSeconds(0.1f);
				yield return StartCoroutine(HOTween.To (storeMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                      ).WaitForCompletion());
				currentMenu = menu.Store;
				backMenuBtnCollider.enabled=true;	
			}
			if (item.name =="skillsBtn")
			{
				yield return StartCoroutine(HOTween.To (helpMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                      ).WaitForCompletion()); 
				yield return new WaitForSeconds(0.1f);
				yield return StartCoroutine(HOTween.To (skillMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                      ).WaitForCompletion());
				currentMenu = menu.Skill;
				backMenuBtnCollider.enabled=true;	
			}
			
			break;
		case menu.Store:
			if(item.name =="skillsBtn")
			{
				yield return StartCoroutine(HOTween.To (storeMenu.transform, 
				                                             0.5f, 
				                                             new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                             ).WaitForCompletion()); 
				yield return new WaitForSeconds(0.1f);
				yield return StartCoroutine(HOTween.To (skillMenu.transform, 
				                                             0.5f, 
				                                             new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                             ).WaitForCompletion());
				currentMenu = menu.Skill;
				backMenuBtnCollider.enabled=true;	
			}
			if(item.name =="storeBtn")
			{
				yield return StartCoroutine(HOTween.To (storeMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                      ).WaitForCompletion());
				currentMenu = menu.None;
				backMenuBtnCollider.enabled=false;	
			}
			if (item.name =="helpBtn")
			{
				yield return StartCoroutine(HOTween.To (storeMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,0,0))
				                                      ).WaitForCompletion()); 
				yield return new WaitForSeconds(0.1f);
				yield return StartCoroutine(HOTween.To (helpMenu.transform, 
				                                      0.5f, 
				                                      new TweenParms().Prop("localPosition",new Vector3(0,-800,0))
				                                      ).WaitForCompletion());
				currentMenu = menu.Help;
				backMenuBtnCollider.enabled=true;	
			}
			
			break;
		}
		
	}
	
	
	
	/// <summary>
	/// Manual hit: power × manualClickPower percent, floored, minus the stone's Defence. Example:
	/// power 20 at 100% on Paper (Defence 3) removes 17 Hp per tap.
	/// </summary>
	private void DamageStone()
	{
		if (shakeMode)
		{		
			stoneSprite.transform.localPosition = Vector3.zero;
			shakeAnimation.GoToAndPlay(0);
		}
		
		double attackPower = Math.Floor (pickaxePower*(skills["manualClickPower"].Effect/100));
		// Math.Min keeps Hp from rising when Defence exceeds the attack, so such a hit does
		// nothing.
		currentStoneHp = Math.Min (currentStoneHp-attackPower+stones[currentStone].Defence, currentStoneHp);
		stoneHpText.text = "Hp: "+commalize(currentStoneHp);
		// The reciprocal of Hp/current is current/Hp: Paper at 383 of 400 Hp gives 0.9575.
		progressBar.Value=1f/(1f*Convert.ToSingle(stones[currentStone].Hp)/Convert.ToSingle(currentStoneHp));
		if (currentStoneHp<=0)
		{
			
			// KillStone ends in DisplayStone, which restores full Hp on the same stone, so stones
			// respawn endlessly.
			KillStone();
			
		}
	}
	private void KillStone()
	{
		// Only killing the frontier stone unlocks the next index; replaying an earlier stone
		// leaves levelUnlocked alone.
		if (levelUnlocked<=currentStone)
		{
			levelUnlocked = currentStone+1;
		}
		stonesCounter++;
		money+=stones[currentStone].Value;
		
		maxMoney+=stones[currentStone].Value;
		System.Random random = new System.Random();
		// With "fullApp" the gem chance is Effect / 1000 per kill (Effect 20 → 2%). Without it
		// the chance is a fifth of that (0.4%).
		if (PlayerPrefs.HasKey("fullApp"))
		{
			double n = random.NextDouble();
			if (n*1000<skills["gemFinder"].Effect){
				gems ++;
			}
			
			adManager.use.DisplayMessage ("full app find gem log - random number is "+n+ " skills[gemFinder] effect is "+skills["gemFinder"].Effect);
		}
		else
		{
			double n = random.NextDouble();
			if (n*1000<(skills["gemFinder"].Effect/5))
			{
				gems++;
			}
			adManager.use.DisplayMessage ("free app find gem log - random number is "+n+ " skills[gemFinder] effect is "+skills["gemFinder"].Effect + " skill/100 is "+(skills["gemFinder"].Effect/100));
		}
		
		// Refreshes the stone view, which resets Hp and redraws money and gems. UpdateSkills then
		// re-evaluates which skills are affordable with the new money.
		DisplayStone ();

		UpdateSkills ();
		ReportIncrementalAchievements ();
		
	}

	/// <summary>
	/// The cast requires Google Play Games to be the active Social platform. Every kill adds one
	/// step to each listed achievement.
	/// </summary>
	private void ReportIncrementalAchievements()
	{
		if(Social.localUser.authenticated)
		{
			foreach(string id in AchievementIDS)
			{
				((PlayGamesPlatform)Social.Active).IncrementAchievement(
					id, 1, (bool success) => {return;});
			}
		} 
	}
	
	/// <summary>
	/// Neither money nor Cap is checked here; the buy button's collider is enabled only when both
	/// allow a purchase. Rank is raised before the new Cost is computed, so the cost formulas see
	/// the new rank.
	/// </summary>
	private void BuySkill()
	{
		skills[selectedSkill].Rank++;
		
		money-=skills[selectedSkill].Cost;
		
		moneyText.text = "$"+commalize(money);
		
		switch(selectedSkill)
		{
		case "autoClickFaster":
			// Shorter delay between auto hits: 3000 → 2850 makes AutoDamage wait 0.95 s. The cost
			// goes 100 → floor(280 + 400) = 680.
			skills[selectedSkill].Effect = Math.Floor (skills[selectedSkill].Effect*0.95);
			skills[selectedSkill].Cost = Math.Floor(skills[selectedSkill].Cost*2.8+skills[selectedSkill].Rank*400);
			break;
		case "manualClickPower":
			skills[selectedSkill].Effect = skills[selectedSkill].Effect+15;
			skills[selectedSkill].Cost = Math.Floor(skills[selectedSkill].Cost*1.2+skills[selectedSkill].Rank*1700);
			break;
		case "autoClickPower":
			skills[selectedSkill].Effect = skills[selectedSkill].Effect+8;
			skills[selectedSkill].Cost = Math.Floor(skills[selectedSkill].Cost*1.2+skills[selectedSkill].Rank*3000);
			break;
		case "blacksmithExpertise":
			skills[selectedSkill].Effect++;
			skills[selectedSkill].Cost = Math.Floor(skills[selectedSkill].Cost*16);
			break;
		case "upgradeBlacksmith":
			// Base craft power grows by 6% plus 120: 200 → 332, while the cost goes 30 → floor(36
			// + 100) = 136.
			skills[selectedSkill].Effect = Math.Floor (skills[selectedSkill].Effect*1.06+120);
			skills[selectedSkill].Cost = Math.Floor(skills[selectedSkill].Cost*1.2+skills[selectedSkill].Rank*100);
			break;
		case "blacksmithSkill":
			skills[selectedSkill].Effect ++;
			skills[selectedSkill].Cost = Math.Floor (skills[selectedSkill].Cost*4.2);
			break;
		case "blacksmithEfficiency":
			skills[selectedSkill].Effect++;
			skills[selectedSkill].Cost = Math.Floor (skills[selectedSkill].Cost*8.5);
			break;
		case "gemFinder":
			skills[selectedSkill].Effect+=4;
			skills[selectedSkill].Cost = Math.Floor (skills[selectedSkill].Cost*22);
			break;
		case "gemIdler":
			break;
		case "idlePower":
			skills[selectedSkill].Effect+=2;
			skills[selectedSkill].Cost = Math.Floor (skills[selectedSkill].Cost*13.2+skills[selectedSkill].Rank*30000);
			break;
		case "gemWaster":
			// Uses the already raised Rank, so the first purchase sets Effect to 3. CheckArrows
			// then shows the page switch and lets craftingPage rise to the new rank.
			skills[selectedSkill].Effect=Math.Floor (Math.Pow(3.4,skills[selectedSkill].Rank));
			skills[selectedSkill].Cost=Math.Floor(skills[selectedSkill].Cost*10000000);
			CheckArrows ();
			break;
			default:
			break;
			
		}
		
		UpdateSkillsDesc ();
		UpdateSkills ();
		
		
	}
	
	/// <summary>
	/// Sets each skill icon to full alpha when affordable and below Cap, otherwise to half alpha,
	/// while keeping RGB so the selection tint survives. It then refreshes the buy button for the
	/// selected skill.
	/// </summary>
	private void UpdateSkills()
	{
		foreach(tk2dBaseSprite skillImage in skillImages)
		{
			if (money >= skills[skillImage.name].Cost && skills[skillImage.name].Rank<skills[skillImage.name].Cap)
			{
				skillImage.color = new Color(skillImage.color.r,skillImage.color.g,skillImage.color.b,1);
			}
			else
			{
				skillImage.color = new Color(skillImage.color.r,skillImage.color.g,skillImage.color.b,0.5f);
			}
		}
		
		if (selectedSkill!=string.Empty)
		{
			if (money>=skills[selectedSkill].Cost&& skills[selectedSkill].Rank<skills[selectedSkill].Cap)
			{
				Color c1 = skillBuyBtn.color;
				c1.a = 1;
				skillBuyBtn.color = c1;
				
				
				c1 = skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color;
				c1.a = 1;
				
				skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color = c1;
				
				skillBuyBtn.gameObject.GetComponent<BoxCollider>().enabled = true;
				
				skillMaxText.SetActive (false);
			}
			else
			{
				Color c1 = skillBuyBtn.color;
				c1.a = 0.5f;
				skillBuyBtn.color = c1;
				
				
				c1 = skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color;
				c1.a = 0.5f;
				
				skillBuyBtn.gameObject.GetComponentInChildren<tk2dTextMesh>().color = c1;
				
				skillBuyBtn.gameObject.GetComponent<BoxCollider>().enabled = false;

				if (skills[selectedSkill].Rank>=skills[selectedSkill].Cap){
					skillMaxText.SetActive (true);
				}
				else{
					skillMaxText.SetActive (false);
				}
				
			}
		}
		
		
		
	}
	
	/// <summary>
	/// Shows the page switch only after gemWaster is bought. It enables the down button above page
	/// 0 and the up button while below the gemWaster rank, and labels the page with its gem cost.
	/// </summary>
	private void CheckArrows()
	{
		if (skills ["gemWaster"].Rank>0){
			switchObject.SetActive (true);
			
		}
		else
		{
			switchObject.SetActive (false);
		}
		
		if (craftingPage>0)
		{
			craftDownBtn.GetComponent<BoxCollider2D>().enabled = true;
			craftDownBtn.GetComponent<tk2dTextMesh>().color = new Color(1f,1f,1f,1f);
		}
		else
		{
			craftDownBtn.GetComponent<BoxCollider2D>().enabled = false;
			craftDownBtn.GetComponent<tk2dTextMesh>().color = new Color(1f,1f,1f,0.5f);
		}
		if (skills["gemWaster"].Rank>craftingPage)
		{
			craftUpBtn.GetComponent<BoxCollider2D>().enabled = true;
			craftUpBtn.GetComponent<tk2dTextMesh>().color = new Color(1f,1f,1f,1f);
		}
		else
		{
			craftUpBtn.GetComponent<BoxCollider2D>().enabled = false;
			craftUpBtn.GetComponent<tk2dTextMesh>().color = new Color(1f,1f,1f,0.5f);
		}
		
		if (craftingPage==0)
		{
			switchTxt.text="1";
		}
		else
		{
			// Page n costs floor(3.4^n) gems, the same expression CraftPickaxe charges: page 1 →
			// 3, page 2 → 11.
			switchTxt.text=String.Empty+Math.Floor (Math.Pow(3.4,craftingPage));
		}
	}
	
	/// <summary>
	/// n tells why the stone changed: 0 after a load, 1 after moving right, 2 after moving left.
	/// Past index 50 this keeps stones.Count at currentStone+1 by appending or removing one
	/// generated Hellstone; at 50 or below it trims the list back to the 51 base entries.
	/// </summary>
	private void UpdateStone(int n)
	{
		if (currentStone>50)
		{
			if (n==1)
			{				
				// Index 51 is "Hellstone Lv. 2", since index 50 is Lv. 1.
				int hellstoneLevel = currentStone-49;
				double value;
				// Each new stone derives from the one before. Hp grows ×1.2; up to index 64
				// Defence and Value grow ×1.5, after that ×1.2 and ×1.35. Example for index 51
				// from Lv. 1: Hp 3.84e12, Defence 1.05e10, Value 1.02e15.
				double hp = Math.Round(stones[currentStone-1].Hp*1.2);
				double defence;
				if (currentStone>64)
				{
					defence = Math.Round (stones[currentStone-1].Defence*1.2);
					value = Math.Round(stones[currentStone-1].Value*1.35);
				}
				else
				{
					defence =Math.Round(stones[currentStone-1].Defence*1.5);
					value = Math.Round(stones[currentStone-1].Value*1.5);
				}
				stones.Add (new Stone{Name="Hellstone Lv. "+hellstoneLevel, Value=value, Hp=hp, Defence=defence});
			}
			else if(n==2)
			{
				// The list still holds the entry the player just left, so removing the last item
				// leaves Count at currentStone+1.
				stones.RemoveAt (stones.Count -1);
			}
			else if (n==0)
			{
				// Regenerates every stone up to the loaded index, each from the one before it. The
				// ones already generated by Load are kept.
				for (int i=stones.Count;i<=currentStone;i++)
				{
					int hellstoneLevel = i-49;
					double value;
					double hp = Math.Round(stones[i-1].Hp*1.2);
					double defence;
					if (i>64)
					{
						defence = Math.Round (stones[i-1].Defence*1.2);
						value = Math.Round(stones[i-1].Value*1.35);
					}
					else
					{
						defence =Math.Round(stones[i-1].Defence*1.5);
						value = Math.Round(stones[i-1].Value*1.5);
					}
					stones.Add (new Stone{Name="Hellstone Lv. "+hellstoneLevel, Value=value, Hp=hp, Defence=defence});
				}
			}
		}
		else
		{
			// Back in the base range, every generated entry past index 50 is dropped.
			if (stones.Count>51)
			{
				stones.RemoveRange (51,stones.Count-51);
			}
			
		}
		DisplayStone();
		
	}
	/// <summary>
	/// Redraws the stone, money and gem labels, and resets currentStoneHp and the bar to full.
	/// Callers rely on it to restart a stone after a kill or a move.
	/// </summary>
	private void DisplayStone()
	{
		Debug.Log ("Current Stone: "+currentStone);
		
		// Every Hellstone past index 49 reuses sprite 50.
		if (currentStone>49)
		{
			stoneSprite.SetSprite (50);
		}
		else
		{
			stoneSprite.SetSprite (currentStone);
		}
		stoneNameText.text = stones[currentStone].Name;
		stoneValueText.text = "$"+commalize(stones[currentStone].Value);
		stoneHpText.text = "Hp: "+commalize(stones[currentStone].Hp);
		defenceText.text = "Defence: "+commalize (stones[currentStone].Defence);
		progressBar.Value = 1;
		
		moneyText.text = "$"+commalize(money);
		gemText.text = ""+commalize(gems);
		currentStoneHp = stones[currentStone].Hp;
		if (currentStone>0){
			leftArrow.SetActive(true);
		}
		else{
			leftArrow.SetActive(false);
		}
		if (levelUnlocked>currentStone)
		{
			rightArrow.SetActive (true);
		}
		else
		{
			rightArrow.SetActive (false);
		}
	}
	
	
	
	/// <summary>
	/// Auto hit loop: waits Effect/3000 s (Effect 3000 → 1 s), then deals power × autoClickPower
	/// percent, floored, less Defence. Example: power 20 at 50% on Poo is 10 per second, so its 100
	/// Hp lasts 10 s. Effect is reread on every pass, so a purchase applies from the next tick.
	/// </summary>
	IEnumerator AutoDamage(){
		while(true)
		{
			yield return new WaitForSeconds (Convert.ToSingle(skills["autoClickFaster"].Effect/3000));
			double attackPower = Math.Floor (pickaxePower*(skills["autoClickPower"].Effect/100));
			currentStoneHp = Math.Min (currentStoneHp-attackPower+stones[currentStone].Defence, currentStoneHp);
			stoneHpText.text = "Hp: "+commalize(currentStoneHp);
			progressBar.Value=Convert.ToSingle(1/(1*stones[currentStone].Hp/currentStoneHp));
			if (currentStoneHp<=0)
			{
				KillStone();
				
			}
		}
	}
	
	
	
	/// <summary>
	/// Grows the button by 17.5% and back (two 0.07-second yoyo loops), waits for that, crafts,
	/// then clears the re-entry flag.
	/// </summary>
	IEnumerator GenerateButtonClick()
	{
		Vector3 scaleTo = generateBtn.transform.localScale;
		scaleTo.x*=1.175f;
		scaleTo.y*=1.175f;
		yield return StartCoroutine(HOTween.To (generateBtn.transform, 
		                                      0.07f, 
		                                      new TweenParms().Prop("localScale", scaleTo).Loops(2,LoopType.Yoyo).Ease(EaseType.EaseInOutSine)).WaitForCompletion());
		CraftPickaxe();
		
		isCraftBtnPressed = false;
	}
	
	
	
	/// <summary>
	/// Spends floor(3.4^craftingPage) gems, rolls a tier, quality modifier, power and "+" upgrades,
	/// and replaces the current pickaxe only if the new power is strictly higher. The outcome is
	/// reported in one message.
	/// </summary>
	private void CraftPickaxe()
	{
		// With too few gems, nothing is spent and the store panel is opened.
		if (gems<Math.Floor(Math.Pow(3.4,craftingPage)))
		{
			DisplayMessage ("Not enough gems");
			StartCoroutine(MenuBtnClick(storeBtnUIItem));
			return;
		}
		string text = string.Empty;
		System.Random random = new System.Random();

		// blacksmithEfficiency Effect is the percent chance to keep the gems: Effect 5 keeps them
		// about 5% of the time.
		if (random.NextDouble()>(skills["blacksmithEfficiency"].Effect/100))
		{
			gems-=Math.Floor(Math.Pow(3.4,craftingPage));
			
			gemText.text = ""+commalize(gems);
		}
		else
		{
			text+="Blacksmith successfully saved the gems!\n";
		}
		
		// Chance to climb from tier i to i+1. The 15 entries cap pickType at 15.
		double[] expectedValue = { 
			0.30, 
			0.25,
			0.29,
			0.31,
			0.30,
			0.28,
			0.27,
			0.26,
			0.25,
			0.24,
			0.23,
			0.22,
			0.21,
			0.20,
			0.19
		};
		// Chance of one more "+" upgrade per tier; tiers from 8 up use the last entry.
		double[] expectedSkill = { 
			0.400,
			0.480,
			0.550,
			0.60,
			0.63,
			0.66,
			0.69,
			0.734,
			0.75
		};
		int pickType = (int)craftingPage;
		
		string pickaxeType = string.Empty;
		double randomNumber = random.NextDouble();

		string luckbonus = string.Empty;
		double luck = 0.05;
		string modifier = string.Empty;

		// The later checks overwrite the earlier ones: 1.5% of crafts get luck 0.08, 0.5% get 0.1
		// and 0.1% get 0.12, instead of the base 0.05.
		if (randomNumber>0.985)
		{
			luck = 0.08;
			luckbonus = "Blacksmith had a flash of inspiration!\n";
		}
		if (randomNumber>0.995)
		{
			luck = 0.1;
			luckbonus = "Blacksmith had a stroke of brilliance!\n";
		}
		if (randomNumber>0.999)
		{
			luck = 0.12;
			luckbonus = "Blacksmith had a vision of magnificence!\n";
		}

		text+=luckbonus;

		// Each loop succeeds when a fresh roll is below expectedValue + luck. Starting on page 0
		// with luck 0.05, the first climb has a 35% chance and the next 30%.
		while(pickType<expectedValue.Length && random.NextDouble()-luck<expectedValue[pickType])
		{
			pickType++;
		} 
		switch(pickType)
		{
		case 0:
			pickaxeType = "Pickaxe";
			break;
		case 1:
			pickaxeType = "Sturdy Pickaxe";
			break;
		case 2:
			pickaxeType = "Power Pickaxe";
			break;
		case 3:
			pickaxeType = "Super Pickaxe";
			break;
		case 4:
			pickaxeType = "Ultra Pickaxe";
			break;
		case 5:
			pickaxeType = "Mega Pickaxe";
			break;
		case 6:
			pickaxeType = "Hyper Pickaxe";
			break;
		case 7:
			pickaxeType = "Cosmic Pickaxe";
			break;
		case 8:
			pickaxeType = "Ultimate Pickaxe";
			break;
		case 9:
			pickaxeType = "Godly Pickaxe";
			break;
		default:
			// Tiers past 9 square the excess: tier 10 is "4 Times Godly", and the cap of 15 is "49
			// Times Godly".
			pickaxeType = Math.Pow ((pickType-8),2)+" Times Godly Pickaxe";
			break;
		}
		
		
		// A roll in [0, 1) shifted up by blacksmithSkill percent. Values from 0.35 to 0.65 get no
		// modifier, and only a shifted roll can pass 1.1.
		double randomModifierNumber = random.NextDouble () + skills["blacksmithSkill"].Effect/100;
		
		if (randomModifierNumber<0.1)
		{
			modifier = "Abysmal ";
		}
		else if(randomModifierNumber<0.21)
		{
			modifier = "Awful ";
		}
		else if(randomModifierNumber<0.35)
		{
			modifier = "Bad ";
		}
		else if(randomModifierNumber>1.22)
		{
			modifier = "Mythical ";
		}
		else if(randomModifierNumber>1.15)
		{
			modifier = "Legendary ";
		}
		else if(randomModifierNumber>1.1)
		{
			modifier = "Astonishing ";
		}
		else if(randomModifierNumber>0.9)
		{
			modifier = "Incredible ";
		}
		else if(randomModifierNumber>0.79)
		{
			modifier = "Amazing ";
		}
		else if(randomModifierNumber>0.65)
		{
			modifier = "Good ";
		}
		
		// Power = base (upgradeBlacksmith Effect/10) × (0.8 + half the modifier roll) × 1.3^tier,
		// rounded. Example: Effect 200, roll 0.5, tier 0 → 20 × 1.05 = 21.
		double damage = Math.Round (
			skills["upgradeBlacksmith"].Effect/10
			*
			(randomModifierNumber*0.5+0.8)
			*Math.Pow (1.3,pickType));
		
		double upgrades = 0;
		// Counts successes until the first failure. At tier 0 with no expertise, each extra
		// upgrade has a 40% chance.
		while (random.NextDouble()<expectedSkill[Math.Min(pickType,expectedSkill.Length-1)] + skills["blacksmithExpertise"].Effect/100)
		{			
			upgrades++;
		}
		
		// Each upgrade adds 7.5%: 21 with two upgrades → 21 + round(3.15) = 24.
		damage = damage+Math.Round(damage*upgrades*0.075);
		// Quality is power as a percent of the base: 24 against base 20 gives
		// floor(2,400,000/200/100) = 120%.
		double quality = Math.Floor(damage*100000/skills["upgradeBlacksmith"].Effect/100);
		// Equal or lower power leaves the current pickaxe untouched; the gems are still spent.
		if (damage>pickaxePower)
		{
			pickaxePower = damage;
			pickaxeQuality = quality;
			if (upgrades>0)
			{
				pickaxeName = modifier+pickaxeType+" +"+upgrades;
			}
			else
			{
				pickaxeName = modifier+pickaxeType;
			}
			pickaxeText.text = pickaxeName+"\nPower:"+commalize(pickaxePower)+"\nQuality:"+pickaxeQuality+"%";
			if (luckbonus!=string.Empty){
				text+="and he crafted a better pickaxe!";
			}
			else
			{
				text+="The blacksmith crafted a better pickaxe!";
			}
		}
		else
		{
			if (luckbonus!=string.Empty){
				text+="But he crafted a worse pickaxe...";
			}
			else
			{
				text+="The blacksmith crafted a worse pickaxe.";
			}
		}
		DisplayMessage (text);
	}

	private void PurchaseBtnClicked() {
		// Starts the full-app purchase only when the store is ready and the full app is not yet
		// recorded as owned.
		if(adManager.use.storeInitialized && !PlayerPrefs.HasKey("fullApp") && adManager.use.fullApp==adManager.adStatus.Failed)
		{
			OnePF.OpenIAB.purchaseProduct("full_app", string.Empty);
		}
	}
	
	private void RestoreBtnClicked()
	{
		if(adManager.use.storeInitialized)
		{
			OnePF.OpenIAB.queryInventory ();
		}
	}
	/// <summary>
	/// Only the "full_app" SKU is handled; it grants 25 gems. The gem count is written and
	/// PlayerPrefs flushed right away, so the grant survives a crash before the next save.
	/// </summary>
	private void purchaseSucceededEvent(OnePF.Purchase obj) {
		if(obj.Sku == "full_app") {
			gems+=25;
			gemText.text = ""+commalize(gems);
			PlayerPrefs.SetString("gems",String.Empty+gems);
			
			PlayerPrefs.Save();
		}
	}
	private void WatchVideoBtnClicked()
	{
		Chartboost.showRewardedVideo(CBLocation.Default);
	}
	/// <summary>
	/// Adds the reward Chartboost reports, then persists gems immediately, as the purchase handler
	/// does.
	/// </summary>
	void didCompleteRewardedVideo(CBLocation location, int reward) 
	{
		
		gems+=reward;
		
		gemText.text = ""+commalize(gems);
		PlayerPrefs.SetString("gems",String.Empty+gems);
		
		PlayerPrefs.Save();
	}
	
}
