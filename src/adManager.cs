/*
 * Runs startup and monetization. Start activates Google Play Games and OpenIAB billing, then loads
 * the main scene directly if PlayerPrefs remembers the full_app purchase, or else requests an
 * AdMob banner and caches a Chartboost interstitial. It waits until the full-app check and both ad
 * requests have left Pending, moved there by the SDK callbacks, before StartGame or StartGameNoAds
 * loads the scene and removes the logo. Interstitials then repeat on a 150-second timer. A
 * full_app purchase, found in inventory or bought, is saved to PlayerPrefs, re-applies the ad-free
 * layout through StartWithNoAds and tears the ads down.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using OnePF;
using GooglePlayGames;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;


public class adManager : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Font size as a fraction of screen height; on a 1080-pixel screen the debug GUI uses
    /// (int)21.6 = 21.
    /// </summary>
    private const float FontSizeMult = 0.02f;
    /// <summary>
    /// Delay in seconds, as passed to Invoke, before the next interstitial is shown.
    /// </summary>
    private const float showInterstitialTime = 150;
    /// <summary>
    /// Product id of the purchase that removes ads; checked in the inventory and purchase
    /// callbacks.
    /// </summary>
    private const string SKU = "full_app";
    private const string googlePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    #endregion


    #region Private Variables

    /// <summary>
    /// True while a sign-in request is in flight; hides the auth button so a second request can't
    /// start.
    /// </summary>
    private bool mWaitingForAuth;

    private static readonly Dictionary<string, string> appIds = new Dictionary<string, string>
	    {
			{ "Android", "YOUR_ANDROID_APP_ID" },
	        { "IOS", "YOUR_IOS_APP_ID" },
	    };
  
    #endregion

    #region Internal Variables

    public bool GuiMode = true;
    public static adManager use;
    public tk2dSlicedSprite logoSpr;

    public GameObject logoCamera;
    #endregion

    #region Monetize Variables (Admob)

    private BannerView admobBanner;
    private string mStatusText = "Ready.";
    private string debugText = string.Empty; 
    private bool showDebugInfo = true;

    #endregion

    #region Monetize Variables (Revmob)

    private RevMob revmob;
    private RevMobBanner revmobBanner;

    #endregion

    #region Monetize Variables (Common)

    /// <summary>
    /// Each status begins Pending and is moved by a load callback; Start's wait loop reads the
    /// AdMob and Chartboost ones.
    /// </summary>
    private adStatus admobBannerStatus = adStatus.Pending;
    private adStatus revmobBannerStatus = adStatus.Pending;
    private adStatus chartboostAdStatus = adStatus.Pending;
    public adStatus adcolonyAdStatus = adStatus.Pending;

    /// <summary>
    /// Set when either load coroutine finishes; WaitToGameStart polls it.
    /// </summary>
    private bool didGameStart = false;
    /// <summary>
    /// Set once billing is supported; gates the purchase buttons in the debug GUI.
    /// </summary>
    public bool storeInitialized = false;


    /// <summary>
    /// Chosen in StartGame; ShowInterstitial acts only on Chartboost, and the other modes do
    /// nothing.
    /// </summary>
    private InterstitialMode interstitialMode = InterstitialMode.None;
    public enum InterstitialMode
    {
        ChartboostAdColony,
        Chartboost,
        AdColony,
        None
    }

    /// <summary>
    /// Pending until billing support or the inventory query settles whether full_app is owned.
    /// </summary>
    public adStatus fullApp = adStatus.Pending;
    public enum adStatus
    {
        Pending,
        Failed,
        Succeed
    }

    #endregion
    
    #region TrueTime

    /// <summary>
    /// Result of the network time query; Start does not go on while it is zero.
    /// </summary>
    public long startingTimeNtp = 0;

    #endregion

    #region OnGUI

    void OnGUI()
    {
        // The whole debug overlay is skipped when GuiMode is false.
        if (!GuiMode) return;
		// Buttons go inert while a Chartboost ad is on screen, so taps on the ad don't reach them.
		GUI.enabled = !ChartboostSDK.Chartboost.isImpressionVisible();      

		GUI.skin.button.fontSize = (int)(FontSizeMult * Screen.height);
        GUI.skin.label.fontSize = (int)(FontSizeMult * Screen.height);
        GUI.color = Color.black;

        GUILayout.BeginArea(new Rect(0, 100, Screen.width, Screen.height));

        // The toggle stays drawn even when the rest of the panel is hidden.
        if(GUILayout.Button("Show Debug Info"))
            showDebugInfo = !showDebugInfo;

        if (!showDebugInfo)
        {
            // The hidden panel returns early, but the area begun above must still be closed.
            GUILayout.EndArea();
            return;
        }

        GUILayout.Label("Google Play Services: " + mStatusText);
        if (!mWaitingForAuth)
        {
            string authButtonLabel = Social.localUser.authenticated ? "Sign Out" : "Authenticate";
            if (GUILayout.Button(authButtonLabel))
            {
                if (!Social.localUser.authenticated)
                {
                    // Authenticate
                    mWaitingForAuth = true;
                    mStatusText = "Authenticating...";

                    // The callback clears the waiting flag and reports the result in the status
                    // label.
                    Social.localUser.Authenticate((bool success) =>
                    {
                        mWaitingForAuth = false;
                        mStatusText = success ? "Successfully authenticated" : "Authentication failed.";
                    });
                }
                else
                {
                    // Sign out
                    mStatusText = "Signing out.";
                    ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
                }
            }
        }
            
        if (GUILayout.Button("Clean Debug Text"))
            debugText = string.Empty;

        // Purchase buttons appear only after billingSupportedEvent has run.
        if (storeInitialized)
        {
            if (GUILayout.Button("Purchase Test Item"))
            {
                OpenIAB.purchaseProduct("android.test.purchased", string.Empty);
            }

            if (GUILayout.Button("Purchase real managed Item"))
            {
                OpenIAB.purchaseProduct("test_managed", string.Empty);
            }

            if (GUILayout.Button("Purchase real unmanaged Item"))
            {
                OpenIAB.purchaseProduct("test_unmanaged", string.Empty);
            }

            if (GUILayout.Button("Purchase full_app"))
            {
                OpenIAB.purchaseProduct(SKU, string.Empty);
            }
        }

        GUILayout.Label(debugText);

        GUILayout.EndArea();
    }

    #endregion

    #region EnableDisable

    /// <summary>
    /// Subscribes every Chartboost and OpenIAB handler; OnDisable removes the same set, so the two
    /// lists must stay matched.
    /// </summary>
    void OnEnable()
    {
        DisplayMessage("adManager.OnEnable");

        #region Chartboost
        ChartboostSDK.Chartboost.didFailToLoadInterstitial += CBdidFailToLoadInterstitialEvent;
        ChartboostSDK.Chartboost.didCloseInterstitial += CBdidCloseInterstitialEvent;
        ChartboostSDK.Chartboost.didCacheInterstitial += CBdidCacheInterstitialEvent;
        ChartboostSDK.Chartboost.didDisplayInterstitial += CBdidShowInterstitialEvent;
        ChartboostSDK.Chartboost.didDismissInterstitial += CBdidDismissInterstitialEvent;
        #endregion

        #region OpenIAB
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        #endregion
    }

    void Awake()
    {
        // Singleton through which StartWithNoAds reads fullApp.
        use = this;

        HOTween.Init(true);
        Application.targetFrameRate = 60;
    }

    #endregion

    #region Start
    IEnumerator Start()
    {
        #region TrueTime

        // Blocking call whose result gates the rest of Start below.
        startingTimeNtp = NetworkTime.GetNetworkTime();

        #endregion


        #region OpenIAB

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        var options = new Options();
        // Verification settings and the Google Play key go to OpenIAB.init; the outcome arrives
        // later through billingSupportedEvent or billingNotSupportedEvent.
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        #region add store keys to options
        options.storeKeys = new Dictionary<string, string>
	        {
	            {OpenIAB_Android.STORE_GOOGLE, googlePublicKey},
	        };
        #endregion
        OpenIAB.init(options);

        #endregion

        // Waits frame by frame until the network time is nonzero.
        while (this.startingTimeNtp == 0)
            yield return null;

        // A remembered purchase skips every ad request and the status wait.
        if(PlayerPrefs.HasKey("fullApp"))
        {
            StartCoroutine(StartGameNoAds());
            yield break;
        }

        #region AdMob
        string admobAdUnitID = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        admobBanner = new BannerView(admobAdUnitID, AdSize.SmartBanner, AdPosition.Top);
        // This first-load handler is swapped out after one success, so later reloads only log.
        admobBanner.AdLoaded += HandleAdmobAdFirstLoaded;
        admobBanner.AdFailedToLoad += AdmobAdFailedToLoad;
        admobBanner.LoadAd(createAdRequest());
        // Loaded hidden; StartGame shows it only once the main scene is up.
        admobBanner.Hide();
 		
		// Its cache or fail callback resolves chartboostAdStatus for the wait below.
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        #endregion

        #region wait for ads
        // All three must leave Pending; until every callback has fired, startup stays here.
        while (fullApp == adStatus.Pending || admobBannerStatus == adStatus.Pending || chartboostAdStatus == adStatus.Pending)
            yield return null;
       
        // An inventory result showing full_app sends the player down the ad-free path even though
        // ads were requested.
        if (fullApp == adStatus.Succeed)
            StartCoroutine(StartGameNoAds());
        else
            StartCoroutine(StartGame());

        #endregion
    }
    #endregion

    #region Update
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
        }
    }
    #endregion

    #region Load
    IEnumerator StartGame()
    {
        // An additive load keeps this logo scene's objects alive until they are destroyed below.
        AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync("main");
        yield return asyncOp;

        Destroy(logoCamera);
        // Shrinks the logo to zero over 2 seconds; the wait below matches the tween length, so the
        // sprite is destroyed only after it vanishes.
        HOTween.To(logoSpr, 2, new TweenParms().Prop("scale", new Vector3(0, 0, 0)));
        yield return new WaitForSeconds(2.0f);

        Destroy(logoSpr.gameObject);

        // If the banner failed, its top slot is freed by shifting the HUD instead.
        if (admobBannerStatus == adStatus.Succeed)
            admobBanner.Show(); 
        else
			StartWithNoAds.use.DisableTopAds();
		
		// The bottom slot is always released on this path.
		StartWithNoAds.use.DisableBottomAds ();


		// A cached interstitial is shown at once, and the mode set here is reused by later timer
		// calls.
		if(chartboostAdStatus == adStatus.Succeed)
		{
			interstitialMode = InterstitialMode.Chartboost;
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
		}
		else
			interstitialMode = InterstitialMode.None;

        // Lets WaitToGameStart continue.
        didGameStart = true;
    }

    /// <summary>
    /// Same scene load and logo removal as StartGame, without touching ads.
    /// </summary>
    IEnumerator StartGameNoAds()
    {
        AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync("main");
        yield return asyncOp;

        Destroy(logoCamera);
        HOTween.To(logoSpr, 2, new TweenParms().Prop("scale", new Vector3(0, 0, 0)));
        yield return new WaitForSeconds(2.0f);

        Destroy(logoSpr.gameObject);
        didGameStart = true;
    }
    #endregion

    #region Admob
    /// <summary>
    /// Builds a banner request with two keywords and one extra.
    /// </summary>
    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder().AddKeyword("game").AddKeyword("mine").AddExtra("color_bg", "9B30FF").Build();
    }

    private void HandleAdmobAdFirstLoaded(object sender, EventArgs e)
    {
        DisplayMessage("AdMob HandleAdmobAdFirstLoaded");

        // Marks success so the startup wait can move on.
        admobBannerStatus = adStatus.Succeed;
        admobBanner.AdLoaded -= HandleAdmobAdFirstLoaded;
        admobBanner.AdLoaded += HandleAdmobAdLoaded; 
    }

    private void AdmobAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        DisplayMessage("AdMobAdFailedToLoad");

        // Only a first result counts: a failure after a successful load leaves Succeed in place.
        if (admobBannerStatus == adStatus.Pending)
            admobBannerStatus = adStatus.Failed;
    }

    void HandleAdmobAdLoaded(object sender, EventArgs e)
    {
        DisplayMessage("AdMob HandleAdmobAdLoaded");
    }
    #endregion

    void OnApplicationPause(bool paused)
    {
        DisplayMessage("adManager.OnApplicationPause Status: " + paused);

        // On resume, schedules an interstitial unless one is already pending, so repeated pauses
        // don't stack timers.
        if (!paused && !IsInvoking("ShowInterstitial"))
            Invoke("ShowInterstitial", showInterstitialTime);
    }

    #region OnDisable

    void OnDisable()
    {
        DisplayMessage("adManager.OnDisable");

        #region Chartboost
        ChartboostSDK.Chartboost.didFailToLoadInterstitial -= CBdidFailToLoadInterstitialEvent;
        ChartboostSDK.Chartboost.didCloseInterstitial -= CBdidCloseInterstitialEvent;
        ChartboostSDK.Chartboost.didCacheInterstitial -= CBdidCacheInterstitialEvent;
        ChartboostSDK.Chartboost.didDisplayInterstitial -= CBdidShowInterstitialEvent;
        ChartboostSDK.Chartboost.didDismissInterstitial -= CBdidDismissInterstitialEvent;
        #endregion

        #region OpenIAB

        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        #endregion
    }

    #endregion

    /// <summary>
    /// Appends to the debug log shown in OnGUI; the log grows until Clean Debug Text empties it.
    /// </summary>
    public void DisplayMessage(string message)
    {
        debugText += message + "\n";
    }

    /// <summary>
    /// Called by Invoke after showInterstitialTime seconds.
    /// </summary>
    void ShowInterstitial()
    {
        switch (interstitialMode)
        {
            case InterstitialMode.Chartboost:
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            break;
            case InterstitialMode.AdColony:
            break;
            case InterstitialMode.None:
            break;
        }
    }

    #region Chartboost Events
	public void CBdidFailToLoadInterstitialEvent(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
        DisplayMessage("ChartBoost: CBdidFailToLoadInterstitialEvent");
        DisplayMessage(string.Format("Error: {0}", error.ToString()));

        // Fails only a pending status, so an ad that was already cached keeps Succeed.
        if (chartboostAdStatus == adStatus.Pending)
            chartboostAdStatus = adStatus.Failed;
    }

	public void CBdidCloseInterstitialEvent(ChartboostSDK.CBLocation location)
    {
        DisplayMessage("ChartBoost: CBdidCloseInterstitialEvent");

        // Closing an ad starts the next 150-second countdown; the IsInvoking check prevents a
        // second overlapping timer.
        if (!IsInvoking("ShowInterstitial"))
            Invoke("ShowInterstitial", showInterstitialTime);
    }

	public void CBdidCacheInterstitialEvent(ChartboostSDK.CBLocation location)
    {
        // The first cache marks success; later recaches change nothing.
        if (chartboostAdStatus == adStatus.Pending)
            chartboostAdStatus = adStatus.Succeed;

        DisplayMessage("ChartBoost: CBdidCacheInterstitialEvent");
    }

	public void CBdidShowInterstitialEvent(ChartboostSDK.CBLocation location)
    {
        DisplayMessage("ChartBoost: CBdidShowInterstitialEvent");
    }

	public void CBdidDismissInterstitialEvent(ChartboostSDK.CBLocation location)
    {
        DisplayMessage("ChartBoost: CBdidDismissInterstitalEvent");
    }

    #endregion

    #region OpenIAB Events

    private void billingSupportedEvent()
    {
        // Enables the purchase buttons; the inventory query then settles fullApp.
        storeInitialized = true;

        DisplayMessage("billingSupportedEvent");
        OpenIAB.queryInventory(new string[] {SKU});
    }

    private void billingNotSupportedEvent(string error)
    {
        // Without billing, the full app counts as not owned, so the startup wait can still finish.
        fullApp = adStatus.Failed;
        DisplayMessage("billingNotSupportedEvent: " + error);
    }

    private void queryInventorySucceededEvent(Inventory inventory)
    {
        DisplayMessage("queryInventorySucceededEvent: " + inventory);
     
        // A null inventory counts as not owned.
        if(inventory != null && inventory.HasPurchase(SKU))
        {
            fullApp = adStatus.Succeed;
            // Ads may already be up, so their removal waits until the scene has loaded.
            StartCoroutine(WaitToGameStart());
        }
        else
        {
            fullApp = adStatus.Failed;
        }
    }

    IEnumerator WaitToGameStart()
    {
       // Polls once per frame until a load coroutine sets didGameStart.
       while (!didGameStart)
            yield return null;

        // Saved before StartWithNoAds.Start runs, so its PlayerPrefs check finds the key; it also
        // lets the next launch skip ads.
        PlayerPrefs.SetInt("fullApp", 1);
        PlayerPrefs.Save();

        StartWithNoAds.use.Start();

        UnloadAds();
    }

    private void queryInventoryFailedEvent(string error)
    {
        fullApp = adStatus.Failed;
        DisplayMessage("queryInventoryFailedEvent: " + error);
    }

    private void purchaseSucceededEvent(Purchase purchase)
    {
        DisplayMessage("purchaseSucceededEvent: " + purchase + " SKU: " + purchase.Sku);

        // Only the full_app product changes state; the test products just log.
        if (purchase.Sku == SKU)
        {
            PlayerPrefs.SetInt("fullApp", 1);
            PlayerPrefs.Save();

            // Same save, layout and ad teardown as WaitToGameStart, done at once.
            StartWithNoAds.use.Start();
            UnloadAds();
        }
    }

    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        DisplayMessage("purchaseFailedEvent: " + errorMessage);
    }

    private void consumePurchaseSucceededEvent(Purchase purchase)
    {
        DisplayMessage("consumePurchaseSucceededEvent: " + purchase);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        DisplayMessage("consumePurchaseFailedEvent: " + error);
    }
    #endregion

    #region general functions

    /// <summary>
    /// Removes whatever ads loaded; each block runs only for a service whose status is Succeed.
    /// </summary>
    private void UnloadAds()
    {
        if (admobBannerStatus == adStatus.Succeed)
        {
            admobBanner.Destroy();
            admobBanner = null;
            // Marked Failed so the banner is no longer treated as live after it is destroyed.
            admobBannerStatus = adStatus.Failed;
        }

        if (revmobBannerStatus == adStatus.Succeed)
        {
            revmobBanner.Release();
            revmobBanner = null;
        }

        // Cancelling the pending timer stops the scheduled interstitial.
        if (chartboostAdStatus == adStatus.Succeed)
        {
            if (IsInvoking("ShowInterstitial"))
                CancelInvoke("ShowInterstitial");
        }
    }

    #endregion

}
